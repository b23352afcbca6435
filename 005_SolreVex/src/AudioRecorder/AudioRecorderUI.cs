using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NAudio.Wave;
using SolreVex.Library;

namespace AudioRecorder
{
    /// <summary>
    /// Records the microphone to a wav file (NAudio); evtStop gives the file path ("" when no microphone).
    /// </summary>
    public class AudioRecorderUI : UserControl
    {
        public event EventHandler evtStop;
        private WaveInEvent obWaveIn;
        private WaveFileWriter obWriter;
        private string strFilePath = "";
        private DateTime dtStart;
        private DispatcherTimer obTimer;
        private TextBlock TimeTb;

        public AudioRecorderUI()
        {
            TimeTb = new TextBlock() { Text = "00:00", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5) };
            Button StopBtn = new Button() { Content = "Stop", Margin = new Thickness(5), Padding = new Thickness(8, 2, 8, 2) };
            StopBtn.Click += (s, e) => StopRecording(true, true);
            StackPanel obStack = new StackPanel() { Orientation = Orientation.Horizontal };
            obStack.Children.Add(new TextBlock() { Text = "Recording", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5) });
            obStack.Children.Add(TimeTb);
            obStack.Children.Add(StopBtn);
            Content = obStack;
            obTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
            obTimer.Tick += (s, e) => TimeTb.Text = (DateTime.Now - dtStart).ToString(@"mm\:ss");
        }

        public void StartRecodring()
        {
            try
            {
                if (WaveIn.DeviceCount == 0)
                    throw new InvalidOperationException("no microphone");
                CommonFunction.GetInstance().CreateDirectory(CommonStaticData.strPathMediaFolder);
                strFilePath = CommonStaticData.strPathMediaFolder + "audio" + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + ".wav";
                obWaveIn = new WaveInEvent() { WaveFormat = new WaveFormat(16000, 16, 1) };
                obWriter = new WaveFileWriter(strFilePath, obWaveIn.WaveFormat);
                obWaveIn.DataAvailable += (s, e) => { if (obWriter != null) obWriter.Write(e.Buffer, 0, e.BytesRecorded); };
                obWaveIn.StartRecording();
                dtStart = DateTime.Now;
                obTimer.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Release();
                strFilePath = "";
                Dispatcher.BeginInvoke(new Action(() => { if (evtStop != null) evtStop("", null); }));
            }
        }

        /// <summary>
        /// Stops; blSaveFile keeps the file (else it is deleted), blRaiseEvent gives its path by evtStop.
        /// </summary>
        public void StopRecording(bool blSaveFile, bool blRaiseEvent)
        {
            try
            {
                obTimer.Stop();
                if (obWaveIn != null)
                    obWaveIn.StopRecording();
                Release();
                if (!blSaveFile && File.Exists(strFilePath))
                    File.Delete(strFilePath);
                if (blRaiseEvent && evtStop != null)
                    evtStop(blSaveFile ? strFilePath : "", null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void Release()
        {
            if (obWaveIn != null)
                obWaveIn.Dispose();
            obWaveIn = null;
            if (obWriter != null)
                obWriter.Dispose();
            obWriter = null;
        }
    }
}
