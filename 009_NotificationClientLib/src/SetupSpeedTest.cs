/*
 * Keeps a lock-guarded list of SpeedTestClientLogic instances, at most one per pair of meeting id
 * and member id when added through StartNewSpeedTest, and relays their speed updates through one
 * evtSpeedUpdate event. StartNewSpeedTest creates, subscribes and registers an instance only when
 * GetSpeedTestObject finds none for the pair, and StopSpeedTest stops the match and drops it from
 * the list.
 */
using System;
using System.Collections.Generic;

namespace NotificationClientLib
{
    public class SetupSpeedTest
    {
        /// <summary>
        /// Public, so code that touches it directly bypasses obSpeedTestLock; the methods here all
        /// lock it.
        /// </summary>
        public List<SpeedTestClientLogic> lstSpeedTestClientLogic = null;
        private object obSpeedTestLock = null;

        /// <summary>
        /// Forwards each instance's string update with that instance as sender, so subscribers can
        /// tell which test it came from.
        /// </summary>
        public event EventHandler<string> evtSpeedUpdate;

        public SetupSpeedTest()
        {
            lstSpeedTestClientLogic = new List<SpeedTestClientLogic>();
            obSpeedTestLock = new object();
        }

        /// <summary>
        /// A second call for a meeting and connection already in the list does nothing, so its ip,
        /// port and repeat-time arguments are ignored.
        /// </summary>
        public void StartNewSpeedTest(string ipAddress, int port, string strMeetingId, string strConnectionId, int intRepeatTime)
        {
            try
            {
                // Argument order matters: connection id first, then meeting id, matching
                // GetSpeedTestObject's parameters.
                SpeedTestClientLogic obSpeedTestClientLogic = GetSpeedTestObject(strConnectionId, strMeetingId);
                if (obSpeedTestClientLogic == null)
                {
                    obSpeedTestClientLogic = new SpeedTestClientLogic(ipAddress, port, strMeetingId, strConnectionId, intRepeatTime);
                    // Subscribed before the instance is added, so updates it raises from then on
                    // are forwarded.
                    obSpeedTestClientLogic.evtSpeedUpdate += ObSpeedTestClientLogic_evtSpeedUpdate;
                    AddNewSpeedTest(obSpeedTestClientLogic);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing when no instance matches the pair.
        /// </summary>
        public void StopSpeedTest(string strMeetingId, string strConnectionId)
        {
            try
            {
                SpeedTestClientLogic obSpeedTestClientLogic = GetSpeedTestObject(strConnectionId, strMeetingId);
                if (obSpeedTestClientLogic != null)
                {
                    // Stopped before removal; once removed, this class can no longer find it to
                    // stop it.
                    obSpeedTestClientLogic.StopSpeedTest();
                    RemoveSpeedTest(obSpeedTestClientLogic);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Any exception from an outer subscriber is caught and logged here, so it does not reach
        /// the instance that raised the update.
        /// </summary>
        private void ObSpeedTestClientLogic_evtSpeedUpdate(object sender, string e)
        {
            try
            {
                evtSpeedUpdate?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds without a duplicate check; StartNewSpeedTest does that check itself before calling
        /// this.
        /// </summary>
        public void AddNewSpeedTest(SpeedTestClientLogic obSpeedTestClientLogic)
        {
            System.Threading.Monitor.Enter(obSpeedTestLock);
            try
            {
                lstSpeedTestClientLogic.Add(obSpeedTestClientLogic);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(obSpeedTestLock);
            }
        }

        public void RemoveSpeedTest(SpeedTestClientLogic obSpeedTestClientLogic)
        {
            System.Threading.Monitor.Enter(obSpeedTestLock);
            try
            {
                lstSpeedTestClientLogic.Remove(obSpeedTestClientLogic);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(obSpeedTestLock);
            }
        }

        /// <summary>
        /// Out-of-range indexes are caught and logged.
        /// </summary>
        public void RemoveSpeedTest(int index)
        {
            System.Threading.Monitor.Enter(obSpeedTestLock);
            try
            {
                lstSpeedTestClientLogic.RemoveAt(index);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(obSpeedTestLock);
            }
        }

        /// <summary>
        /// Lookup and removal happen under one lock, unlike StopSpeedTest; the instance is not
        /// stopped.
        /// </summary>
        public void RemoveSpeedTest(string strConnectionId, string strMeetingId)
        {
            System.Threading.Monitor.Enter(obSpeedTestLock);
            try
            {
                // The connection id is matched against each instance's strMemberId field.
                SpeedTestClientLogic obSpeedTestClientLogic = lstSpeedTestClientLogic.Find(k => k.strMeetingId == strMeetingId && k.strMemberId == strConnectionId);
                if (obSpeedTestClientLogic != null)
                {
                    lstSpeedTestClientLogic.Remove(obSpeedTestClientLogic);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(obSpeedTestLock);
            }
        }

        /// <summary>
        /// Returns the first instance matching both ids, or null.
        /// </summary>
        public SpeedTestClientLogic GetSpeedTestObject(string strConnectionId, string strMeetingId)
        {
            SpeedTestClientLogic obSpeedTestClientLogic = null;
            System.Threading.Monitor.Enter(obSpeedTestLock);
            try
            {
                obSpeedTestClientLogic = lstSpeedTestClientLogic.Find(k => k.strMeetingId == strMeetingId && k.strMemberId == strConnectionId);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                System.Threading.Monitor.Exit(obSpeedTestLock);
            }
            return obSpeedTestClientLogic;
        }
    }
}
