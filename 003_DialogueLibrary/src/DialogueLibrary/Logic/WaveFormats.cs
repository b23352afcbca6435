namespace DialogueLibrary.Logic
{
    /// <summary>
    /// Specifies the type of format for the wave file that is loaded
    /// </summary>
    public enum WaveFormats
    {
        /// <summary>
        /// Pulse Code Modulation ('raw' ie 'uncompressed' audio)
        /// </summary>
        Pcm = 0x1,

        /// <summary>
        /// Uncompressed floating-point audio
        /// </summary>
        Float = 0x3,
    }
}
