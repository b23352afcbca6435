/*
 * Declares callbacks that pass Visibility values for screen-share start, stop and view, speaker,
 * mic and info, and a five-value MeetingCollectionType enum.
 */
using System.Windows;

namespace JiveLib
{
    public interface IUIVisiblity
    {
        void StartScreenShareVisiblity(Visibility visibility) ;
        void StopScreenShareVisiblity(Visibility visibility) ;
        void ViewScreenShareVisiblity(Visibility visibility);
        void SpeakerVisiblity(Visibility visibility);
        void MicVisiblity(Visibility visibility);
        void InfoVisiblity(Visibility visibility);
    }
    public enum MeetingCollectionType
    {
        grid,
        tabs,
        app,
        floating,
        Default,
    }
}
