using System;
using JiveUI.Jive.UI._13_7MEETING.Dashboard;


namespace JiveLib
{
    public interface IJiveLib
    {
        void evtScreenQualityAuto(JiveLogic jiveLogic, Boolean isAutoScreenQuality);
    }
}
