/*
 * Fetches the "about" data from the web service on a background thread and reports it through
 * three events: show-progress, then the parsed response, then hide-progress.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TelleTra;
using TelleTra.Logic;


namespace TelleTra
{
    public class AboutLogic
    {
        /// <summary>
        /// Raised on the worker thread with the parsed dictionary as sender and null args. It is
        /// skipped when the response is empty or a call throws.
        /// </summary>
        public event EventHandler evtGetAboutData;

        public event EventHandler evtShowProgress;

        public event EventHandler evtHideProgress;

        //■GetAboutData
        //各バージョン情報の取得
        public void GetAboutData()
        {
            try
            {
                // Raised on the calling thread before the worker starts, so it comes before any
                // hide-progress.
                evtShowProgress?.Invoke(null, null);

                Thread t = new Thread(() =>
                {
                    try
                    {
                        //WebServiceのURL・APIキー定義
                        WebServiceAPI objWebServiceAPI = new WebServiceAPI();

                        string strResponseJson = objWebServiceAPI.GetPost(CytazaStaticData.strBaseAPIURL, "about", "");

                        //情報取得
                        if (strResponseJson != string.Empty)
                        {
                            Dictionary<string, string> resultResponse = objWebServiceAPI.GetServiceResponse(strResponseJson);

                            evtGetAboutData?.Invoke(resultResponse, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                    finally
                    {
                        // Runs whatever the worker's outcome, including an empty response or an
                        // exception.
                        evtHideProgress?.Invoke(null, null);
                    }
                });

                // A background thread does not keep the process alive at exit.
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

    }
}
