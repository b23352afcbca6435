using System;
using System.Collections.Generic;
using GalveLio.Data;

namespace GalveLio.Logic
{
    public class ClsQueueLogic
    {
        private static ClsQueueLogic objClsQueueLogic;
        public ClsCommonQueueLogic obClsCommonQueueLogic;

        public event EventHandler<ClsQResultArgs> evtOperationResult = null;

        public event EventHandler evtProgress = null;
                
        private ClsQueueLogic(string strQDataDirPath, string strFileTempDir, string strBaseURL, bool blDeleteAfterSent, bool isDirect = false)
        {
            obClsCommonQueueLogic = new ClsCommonQueueLogic(strQDataDirPath, strFileTempDir, strBaseURL, blDeleteAfterSent, isDirect);
            obClsCommonQueueLogic.evtOperationResult += ObClsCommonQueueLogic_evtOperationResult;
            obClsCommonQueueLogic.evtProgress += ObClsCommonQueueLogic_evtProgress;            
        }

        public void SetSignOut(bool isSignout)
        {
            try
            {
                obClsCommonQueueLogic.SetSignOut(isSignout);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public bool GetSignOut()
        {
            bool isNeedToStop = obClsCommonQueueLogic.GetSignOut();
            return isNeedToStop;
        }

        private void ObClsCommonQueueLogic_evtProgress(object sender, EventArgs e)
        {
            try
            {
                evtProgress?.Invoke(sender, e);

            }
            catch (Exception exc) { Console.WriteLine(exc.StackTrace); }
        }

        private void ObClsCommonQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            try
            {
                evtOperationResult?.Invoke(sender, e);

            }
            catch (Exception exc) { Console.WriteLine(exc.StackTrace); }
        }

        public static ClsQueueLogic GetInstance(string strQDataDirPath, string strFileTempDir, string strBaseUrl, bool blDeleteAfterSent)
        {          
            if (objClsQueueLogic == null)
            {
                objClsQueueLogic = new ClsQueueLogic(strQDataDirPath, strFileTempDir, strBaseUrl, blDeleteAfterSent);
            }            
            return objClsQueueLogic;
        }

        public void initialize()
        {
            try
            {
                obClsCommonQueueLogic.initialize();
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public static int getIntInternet()
        {
            return ClsCommonQueueLogic.getIntInternet();
        }

        public static void setIntInternet(int Internet)
        {
            ClsCommonQueueLogic.setIntInternet(Internet);
        }

        public void updateBaseUrl(string strBaseUrl)
        {
            obClsCommonQueueLogic.updateBaseUrl(strBaseUrl);
        }

        public void updateSessionId(string strSessionId)
        {
            obClsCommonQueueLogic.updateSessionId(strSessionId);
        }

        public void handleObject(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                obClsCommonQueueLogic.handleObject(objHeaderQueue);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public void StartQueue()
        {
            try
            {
                obClsCommonQueueLogic.StartQueue();
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public void UpdateTimeout(int intNewTimeout)
        {
            try
            {
                obClsCommonQueueLogic.UpdateTimeout(intNewTimeout);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public void ProcessFileQueue()
        {
            try
            {
                obClsCommonQueueLogic.ProcessFileQueue();
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public void verifyOperation(ClsHeaderQueue objHeaderQueue)
        {
            try
            {                
                obClsCommonQueueLogic.verifyOperation(objHeaderQueue);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace + "  verifyOperation "); }
        }

        public void doOperation(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                obClsCommonQueueLogic.doOperation(objHeaderQueue);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public static string ReplaceSpecialCharToAscii(string strOrgnalString)
        {
            try
            {
                return ClsCommonQueueLogic.ReplaceSpecialCharToAscii(strOrgnalString);
            }
            catch (Exception exc)
            {
                if (CommonStaticData.blDisplayException)
                {
                }
                throw exc;
            }
        }

        public void onOperationResult(ClsHeaderQueue objHeaderQueue, string strResponse, bool blIsVerify)
        {
            try
            {
                obClsCommonQueueLogic.onOperationResult(objHeaderQueue, strResponse, blIsVerify);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public void writeQueueDataToFile(Object objQueueData, string strFilePath)
        {
            try
            {
                obClsCommonQueueLogic.writeQueueDataToFile(objQueueData, strFilePath);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public List<ClsHeaderQueue> getArrHeaderQueueData(bool IsFileUpload)
        {
            return obClsCommonQueueLogic.getArrHeaderQueueData(IsFileUpload);
        }

        public void printLog(string tag, string message)
        {
            try
            {
                obClsCommonQueueLogic.printLog(tag, message);
            }
            catch (Exception e) { Console.WriteLine(e.StackTrace); }
        }

        public void removeFromNonFileQueue(string strVerifyId, bool UpdateQueueFile = false)
        {
            try
            {
                obClsCommonQueueLogic.removeFromNonFileQueue(strVerifyId, UpdateQueueFile);
            }
            catch (Exception) { }
        }

        public void removeFromFileQueue(string strVerifyId, bool UpdateQueueFile = false)
        {
            try
            {
                obClsCommonQueueLogic.removeFromFileQueue(strVerifyId, UpdateQueueFile);
            }
            catch (Exception) { }
        }
    }
}
