using GalveLio.Data;
using System;
using System.Collections.Generic;

namespace GalveLio.Logic
{
    public class ClsNonSingltionQueueLogic
    {
        public ClsCommonQueueLogic obClsCommonQueueLogic;
        public event EventHandler<ClsQResultArgs> evtOperationResult;
        public event EventHandler evtProgress;

        public ClsNonSingltionQueueLogic(String strQDataDirPath, String strFileTempDir, String strBaseURL, bool blDeleteAfterSent, bool isDirect = false)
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
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public bool GetSignOut()
        {
            return obClsCommonQueueLogic.GetSignOut();
        }

        private void ObClsCommonQueueLogic_evtProgress(object sender, EventArgs e)
        {
            try
            {
                evtProgress?.Invoke(sender, e);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        private void ObClsCommonQueueLogic_evtOperationResult(object sender, ClsQResultArgs e)
        {
            try
            {
                evtOperationResult?.Invoke(sender, e);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void initialize()
        {
            try
            {
                obClsCommonQueueLogic.initialize();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }

        }

        public static int getIntInternet()
        {
            return ClsCommonQueueLogic.getIntInternet();
        }

        public static void setIntInternet(int Internet)
        {
            ClsCommonQueueLogic.setIntInternet(Internet);
        }

        public void updateBaseUrl(String strBaseUrl)
        {
            obClsCommonQueueLogic.updateBaseUrl(strBaseUrl);
        }

        public void updateSessionId(String strSessionId)
        {
            obClsCommonQueueLogic.updateSessionId(strSessionId);
        }

        public void handleObject(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                obClsCommonQueueLogic.handleObject(objHeaderQueue);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void StartQueue()
        {
            try
            {
                obClsCommonQueueLogic.StartQueue();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void UpdateTimeout(int intNewTimeout)
        {
            try
            {
                obClsCommonQueueLogic.UpdateTimeout(intNewTimeout);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
            
        }

        public void ProcessFileQueue()
        {
            try
            {
                obClsCommonQueueLogic.ProcessFileQueue();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        
        public void verifyOperation(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                obClsCommonQueueLogic.verifyOperation(objHeaderQueue);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace + "  verifyOperation ");
            }
        }

        public void doOperation(ClsHeaderQueue objHeaderQueue)
        {
            try
            {
                obClsCommonQueueLogic.doOperation(objHeaderQueue);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }
        
        public static string ReplaceSpecialCharToAscii(string strOrgnalString)
        {
            try
            {
                return ClsCommonQueueLogic.ReplaceSpecialCharToAscii(strOrgnalString);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void onOperationResult(ClsHeaderQueue objHeaderQueue, String strResponse, bool blIsVerify)
        {
            try
            {
                obClsCommonQueueLogic.onOperationResult(objHeaderQueue, strResponse, blIsVerify);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void writeQueueDataToFile(Object objQueueData, string strFilePath)
        {
            try
            {
                obClsCommonQueueLogic.writeQueueDataToFile(objQueueData, strFilePath);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public List<ClsHeaderQueue> getArrHeaderQueueData(bool IsFileUpload)
        {
            return obClsCommonQueueLogic.getArrHeaderQueueData(IsFileUpload);
        }

        public void printLog(String tag, String message)
        {
            try
            {
                obClsCommonQueueLogic.printLog(tag, message);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.StackTrace);
            }
        }

        public void removeFromNonFileQueue(string strVerifyId, bool UpdateQueueFile = false)
        {
            try
            {
                obClsCommonQueueLogic.removeFromNonFileQueue(strVerifyId, UpdateQueueFile);
            }
            catch (Exception ex)
            {

            }

        }

        public void removeFromFileQueue(string strVerifyId, bool UpdateQueueFile = false)
        {
            try
            {
                obClsCommonQueueLogic.removeFromFileQueue(strVerifyId, UpdateQueueFile);
            }
            catch (Exception ex)
            {

            }
        }
    }
}
