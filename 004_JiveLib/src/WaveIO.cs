/*
 * Writes 16-bit PCM audio as WAV files. SaveWavFile first stores the format values in fields, then
 * WaveHeaderOUT reads them to create the file with a 44-byte header, and SaveBytes appends the raw
 * samples after it. mixBuffersAndSave combines two sample buffers one sample at a time and appends
 * the result to an existing file, using AudioMath to convert between bytes and shorts.
 */
using System;
using System.IO;

namespace JiveLib
{
    class WaveIO
    {
        int length;
        short channels;
        int samplerate;
        int DataLength;
        short BitsPerSample;
        /// <summary>
        /// The format fields must be set before this call. FileMode.Create truncates any existing
        /// file, so the header must be written before the data is appended.
        /// </summary>
        void WaveHeaderOUT(string sPath)
        {
            FileStream fs = new FileStream(sPath, FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            fs.Position = 0;
            // BinaryWriter's default UTF-8 encoding writes these ASCII characters as one byte
            // each.
            bw.Write(new char[4] { 'R', 'I', 'F', 'F' });
            bw.Write(length);
            bw.Write(new char[8] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            bw.Write(16);
            bw.Write((short)1);
            bw.Write(channels);
            bw.Write(samplerate);
            // The byte rate is samples per second times bytes per sample frame. For 16-bit stereo
            // at 44100 Hz the block align is 4 and the byte rate is 176400.
            bw.Write(samplerate * ((BitsPerSample * channels) / 8));
            bw.Write((short)((BitsPerSample * channels) / 8));
            bw.Write(BitsPerSample);
            bw.Write(new char[4] { 'd', 'a', 't', 'a' });
            bw.Write(DataLength);
            bw.Close();
            fs.Close();
        }
        //calculates wav header data and writes it to file
        public void SaveWavFile(string outfile, string inputFile, short bitsPerSample, short channelsnum, int intSampleRate)
        {
            try
            {
                byte[] byteStreamData = File.ReadAllBytes(inputFile);
                SaveWavFile(outfile, byteStreamData, bitsPerSample, channelsnum, intSampleRate);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        public void SaveWavFile(string outfile, byte[] data, short bitsPerSample, short channelsnum, int intSampleRate)
        {
            try
            {
                DataLength = (Int32)data.Length;
                // The RIFF size counts everything after its own field: the 4 bytes of "WAVE", the
                // 24-byte fmt chunk and the 8-byte data header, which add up to 36, plus the data.
                length = (data.Length + 36);
                BitsPerSample = bitsPerSample;
                channels = channelsnum;
                samplerate = intSampleRate;
                WaveHeaderOUT(outfile);
                SaveBytes(outfile, data);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        //saves bytes to file
        void SaveBytes(string outfile, byte[] data)
        {
            try
            {
                FileStream fs = new FileStream(outfile, FileMode.Append, FileAccess.Write);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(data);
                bw.Close();
                fs.Close();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        //mixes two 16-bit sample buffers and appends the result to the file
        public void mixBuffersAndSave(byte[] bytesA, byte[] bytesB, string outfile)
        {
            try
            {
                // This holds the sample count of the longer buffer; the shorter one is padded with
                // zeros.
                int bytesMixed;
                short[] a = AudioMath.BytesToShorts(bytesA);
                short[] b = AudioMath.BytesToShorts(bytesB);
                int lengthA = a.Length;
                int lengthB = b.Length;
                if (lengthA > lengthB)
                    bytesMixed = lengthA;
                else
                    bytesMixed = lengthB;
                short[] mixedData = new short[bytesMixed];
                for (int i = 0; i < bytesMixed; ++i)
                {
                    //if i is outside the range, set data to 0...
                    short a1 = 0;
                    if (i < a.Length)
                    {
                        a1 = a[i];
                    }
                    short b1 = 0;
                    if (i < b.Length)
                    {
                        b1 = b[i];
                    }
                    int someNumer = 2;
                    // When both samples are nonzero they are averaged, so 1000 and 3000 give 2000.
                    // If either is zero the other passes through unchanged, so 0 and 3000 give
                    // 3000.
                    if (a1 == 0 || b1 == 0)
                        someNumer = 1;
                    // Adding as int keeps sums such as 30000 + 30000 from overflowing before the
                    // division.
                    mixedData[i] = (short)(((int)a1 + (int)b1) / someNumer);
                }
                byte[] rawData = AudioMath.ShortsToBytes(mixedData);
                SaveBytes(outfile, rawData);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
    }
}

namespace JiveLib
{
    /// <summary>
    /// 16-bit PCM samples to and from bytes (little endian)
    /// </summary>
    public static class AudioMath
    {
        public static short[] BytesToShorts(byte[] bytes)
        {
            // An odd final byte is dropped, so 5 bytes give 2 samples.
            short[] shorts = new short[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, shorts, 0, shorts.Length * 2);
            return shorts;
        }

        public static byte[] ShortsToBytes(short[] shorts)
        {
            byte[] bytes = new byte[shorts.Length * 2];
            Buffer.BlockCopy(shorts, 0, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
