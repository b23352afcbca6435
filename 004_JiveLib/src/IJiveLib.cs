/*
 * Declares one callback taking a JiveLogic and an automatic-screen-quality flag.
 */
using System;


namespace JiveLib
{
    public interface IJiveLib
    {
        void evtScreenQualityAuto(JiveLogic jiveLogic, Boolean isAutoScreenQuality);
    }
}
