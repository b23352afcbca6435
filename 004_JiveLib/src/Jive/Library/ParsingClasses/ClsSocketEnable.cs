using System.Xml.Serialization;

namespace JiveLib.Jive.Library.ParsingClasses
{
    //we need it if we want to modify the object
    public class ClsSocketEnable
    {
        #region Declarations
        /// <summary>
        /// Every flag starts false, so a new instance requests no data, resend, screen, audio,
        /// mouse, keyboard or video channel until a caller sets it.
        /// </summary>
        private bool _isDataRequired;
        private bool _isResendDataRequired;
        private bool _isScreenRequired;
        private bool _isAudioRequired;
        private bool _isMouseControlRequired;
        private bool _isKeyboardControlRequired;
        private bool _isVideoRequired;
        #endregion
        #region Parameter
        #region Member
        /// <summary>
        ///    We need this Data Request for every member
        /// </summary>
        public bool isDataRequired
        { get { return _isDataRequired; }
            // Setters only store the value and check nothing, so any mix of flags is accepted, for
            // example resend on while data is off.
            set { _isDataRequired = value; }
        }
        /// <summary>
        ///    We need this Resend Data Request for every member
        /// </summary>
        public bool isResendDataRequired
        {
            get { return _isResendDataRequired; }
            set { _isResendDataRequired = value; }
        }
        /// <summary>
        ///    We need this Screen Request for every member
        /// </summary>
        public bool isScreenRequired
        {
            get { return _isScreenRequired; }
            set { _isScreenRequired = value; }
        }
        /// <summary>
        ///    We need this Audio Request  for every member
        /// </summary>
        public bool isAudioRequired
        {
            get { return _isAudioRequired; }
            set { _isAudioRequired = value; }
        }
        /// <summary>
        ///    We need this Mouse control for every member
        /// </summary>
        public bool isMouseControlRequired
        {
            get { return _isMouseControlRequired; }
            set { _isMouseControlRequired = value; }
        }
        /// <summary>
        /// We need this Keyboard equest for every member
        /// </summary>
        public bool isKeyboardControlRequired
        {
            get { return _isKeyboardControlRequired; }
            set { _isKeyboardControlRequired = value; }
        }
        /// <summary>
        ///    We need this Video request for every member
        /// </summary>
        public bool isVideoRequired
        {
            get { return _isVideoRequired; }
            set { _isVideoRequired = value; }
        }
        #endregion
        #endregion
    }
}
