using System;
using System.Collections.Generic;
using System.Linq;
using Concentus;
using Concentus.Enums;
using NAudio.Codecs;
using NAudio.Wave;

namespace JiveLib
{
    /// <summary>
    /// the meeting's audio: the microphone is captured (NAudio) while unmuted, coded as the chat view's codec menu says
    /// (none, A-law and mu-law with NAudio, Opus with Concentus) and sent with its peak; the members' audio is decoded and played
    /// </summary>
    public class JiveAudioLogic
    {
        private JiveLogic client;
        private ChatView obChatView;
        private string strEncoding = "opus";
        private int intSampleRate = 16000;
        private int intChannels = 1;
        private int intFrameSize = 320;
        private WaveInEvent obWaveIn = null;
        private WaveOutEvent obWaveOut = null;
        private BufferedWaveProvider obBuffer = null;
        private IOpusEncoder obOpusEncoder = null;
        private IOpusDecoder obOpusDecoder = null;
        private List<short> lstPending = new List<short>();
        private object obLock = new object();

        public JiveAudioLogic(JiveLogic client, ChatView obChatView)
        {
            this.client = client;
            this.obChatView = obChatView;
            client.OnPlayAudio += Client_OnPlayAudio;
            obChatView.evtMicStatus += (s, e) => { if (e) StartCapture(); else StopCapture(); };
            obChatView.evtUpdateAudioDetails += (s, e) => UpdateConfig(s as Dictionary<string, string>);
            obChatView.evtUpdateEncode += (s, e) => UpdateConfig(new Dictionary<string, string>() { { "encoding", e } });
        }

        /// <summary>
        /// encoding, samplesPerSecond, channels, frameSize of the chat view's audio settings
        /// </summary>
        public void UpdateConfig(Dictionary<string, string> dicConfig)
        {
            if (dicConfig == null)
                return;
            lock (obLock)
            {
                string strValue;
                int intValue;
                if (dicConfig.TryGetValue("encoding", out strValue)) strEncoding = strValue;
                if (dicConfig.TryGetValue("samplesPerSecond", out strValue) && int.TryParse(strValue, out intValue)) intSampleRate = intValue;
                if (dicConfig.TryGetValue("channels", out strValue) && int.TryParse(strValue, out intValue)) intChannels = intValue;
                intFrameSize = dicConfig.TryGetValue("frameSize", out strValue) && int.TryParse(strValue, out intValue) ? intValue : intSampleRate / 50;
                obOpusEncoder = null;
                obOpusDecoder = null;
                obBuffer = null;
            }
            if (obWaveIn != null)
            {
                StopCapture();
                StartCapture();
            }
        }

        public void StartCapture()
        {
            try
            {
                if (obWaveIn != null)
                    return;
                obWaveIn = new WaveInEvent() { WaveFormat = new WaveFormat(intSampleRate, 16, intChannels), BufferMilliseconds = 20 };
                obWaveIn.DataAvailable += ObWaveIn_DataAvailable;
                obWaveIn.StartRecording();
            }
            catch (Exception ex)
            {
                obWaveIn = null;
                Console.WriteLine(ex.StackTrace);
            }
        }

        public void StopCapture()
        {
            try
            {
                if (obWaveIn != null)
                {
                    obWaveIn.DataAvailable -= ObWaveIn_DataAvailable;
                    obWaveIn.StopRecording();
                    obWaveIn.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            obWaveIn = null;
        }

        private void ObWaveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            try
            {
                if (client.isMuteMic || client.isClosingMeeting)
                    return;
                short[] arrSamples = AudioMath.BytesToShorts(e.Buffer.Take(e.BytesRecorded).ToArray());
                lock (obLock)
                    lstPending.AddRange(arrSamples);
                while (true)
                {
                    short[] arrFrame;
                    lock (obLock)
                    {
                        int intFrame = intFrameSize * intChannels;
                        if (lstPending.Count < intFrame)
                            break;
                        arrFrame = lstPending.Take(intFrame).ToArray();
                        lstPending.RemoveRange(0, intFrame);
                    }
                    float fPeak = arrFrame.Length == 0 ? 0 : arrFrame.Max(k => Math.Abs((int)k)) / 32768f;
                    obChatView.Dispatcher.BeginInvoke(new Action(() => obChatView.UpdateMicAmplitude(fPeak * 100)));
                    client.SendAudioWithEncriptionUDP(Encode(arrFrame), fPeak);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// a member's audio: 4 bytes of peak, then the encrypted frame
        /// </summary>
        private void Client_OnPlayAudio(object sender, byte[] e)
        {
            try
            {
                if (e.Length <= 4)
                    return;
                byte[] arrFrame = CryptorEngine.Decrypt(e.Skip(4).ToArray(), client.strPeerSessionKey);
                if (arrFrame == null)
                    return;
                byte[] arrPcm = AudioMath.ShortsToBytes(Decode(arrFrame));
                lock (obLock)
                {
                    if (obBuffer == null)
                    {
                        obBuffer = new BufferedWaveProvider(new WaveFormat(intSampleRate, 16, intChannels)) { DiscardOnBufferOverflow = true };
                        if (obWaveOut != null) obWaveOut.Dispose();
                        obWaveOut = new WaveOutEvent();
                        obWaveOut.Init(obBuffer);
                        obWaveOut.Play();
                    }
                    obBuffer.AddSamples(arrPcm, 0, arrPcm.Length);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public byte[] Encode(short[] arrSamples)
        {
            switch (strEncoding)
            {
                case "alaw":
                    return arrSamples.Select(k => ALawEncoder.LinearToALawSample(k)).ToArray();
                case "mulaw":
                    return arrSamples.Select(k => MuLawEncoder.LinearToMuLawSample(k)).ToArray();
                case "opus":
                    if (obOpusEncoder == null)
                        obOpusEncoder = OpusCodecFactory.CreateEncoder(intSampleRate, intChannels, OpusApplication.OPUS_APPLICATION_VOIP);
                    byte[] arrOut = new byte[4000];
                    int intLength = obOpusEncoder.Encode(arrSamples, arrSamples.Length / intChannels, arrOut, arrOut.Length);
                    return arrOut.Take(intLength).ToArray();
                default:
                    return AudioMath.ShortsToBytes(arrSamples);
            }
        }

        public short[] Decode(byte[] arrData)
        {
            switch (strEncoding)
            {
                case "alaw":
                    return arrData.Select(k => ALawDecoder.ALawToLinearSample(k)).ToArray();
                case "mulaw":
                    return arrData.Select(k => MuLawDecoder.MuLawToLinearSample(k)).ToArray();
                case "opus":
                    if (obOpusDecoder == null)
                        obOpusDecoder = OpusCodecFactory.CreateDecoder(intSampleRate, intChannels);
                    short[] arrOut = new short[intFrameSize * intChannels * 6];
                    int intSamples = obOpusDecoder.Decode(arrData, arrOut, arrOut.Length / intChannels, false);
                    return arrOut.Take(intSamples * intChannels).ToArray();
                default:
                    return AudioMath.BytesToShorts(arrData);
            }
        }

        public void Close()
        {
            StopCapture();
            client.OnPlayAudio -= Client_OnPlayAudio;
            if (obWaveOut != null)
                obWaveOut.Dispose();
            obWaveOut = null;
        }
    }
}
