/*
 * Holds the fixed sticker catalog and the history of sent and received pings that the panel shows.
 * The constructor builds 45 catalog entries, each with an id, a pack URI image and a text fragment
 * that callers append to a person's name. Incoming stickers are looked up by that id, and outgoing
 * picks carry it. AddIOPingData turns a raw send or receive into a display record: it picks the
 * name to show by direction, formats the UTC minute stamp in local time, and inserts the record at
 * the front of an ObservableCollection that the UI binds to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;

namespace PingLib
{
    /// <summary>
    /// HomePingUC creates one instance and passes it to each PingPopUp it opens; both lists are
    /// public fields.
    /// </summary>
    public class PingLogic
    {

        #region Class members

        #endregion
        /// <summary>
        /// Pack URI root for images built into the PingLib assembly; sticker images sit in its
        /// stickers/ folder.
        /// </summary>
        public static string strImagePath = "pack://application:,,,/PingLib;component/Images/";
        /// <summary>
        /// The sticker catalog, filled in the constructor in this order; HomePingUC matches an
        /// incoming sticker against each entry's id with Find.
        /// </summary>
        public List<Data.pingdata> lstPingData = null;
        /// <summary>
        /// History records, newest at index 0; HomePingUC calls AddIOPingData on the UI thread,
        /// which matters because this collection is bound to a list control.
        /// </summary>
        public ObservableCollection<Data.inoutpingdata> lstPingListData = null;
        public PingLogic()
        {
            lstPingData = new List<Data.pingdata>();
            // This local copy hides the static field and adds the stickers/ folder, so each image
            // below becomes a full pack URI.
            string strImagePath = PingLogic.strImagePath+ "stickers/";
            // Each text starts with a space so that it continues a sender name, as in the name
            // followed by " is angry.".
            lstPingData.Add(new Data.pingdata() { id = "angry", name = "Angry", image= strImagePath + "angry.png", keyword = "angry", text= " is angry." });
            lstPingData.Add(new Data.pingdata() { id = "beer", name = "Beer", image = strImagePath + "beer.png", keyword = "beer,cheers,drink,wine", text = " is asking for beer." });
            lstPingData.Add(new Data.pingdata() { id = "break", name = "Break", image = strImagePath + "break.png", keyword = "break,rest", text = " is taking break." });
            lstPingData.Add(new Data.pingdata() { id = "busy", name = "Busy", image = strImagePath + "busy.png", keyword = "busy", text = " is busy." });
            lstPingData.Add(new Data.pingdata() { id = "bye", name = "Bye", image = strImagePath + "bye.png", keyword = "bye", text = " is saying bye." });
            lstPingData.Add(new Data.pingdata() { id = "cheers", name = "Cheers", image = strImagePath + "cheers.png", keyword = "beer,cheers,drink,wine", text = " is saying cheers." });
            lstPingData.Add(new Data.pingdata() { id = "closed", name = "Closed", image = strImagePath + "closed.png", keyword = "closed,done,complete,over", text = " has closed." });
            lstPingData.Add(new Data.pingdata() { id = "coffee", name = "Coffee", image = strImagePath + "coffee.png", keyword = "coffee", text = " is going for coffee." });
            lstPingData.Add(new Data.pingdata() { id = "cute", name = "Cute", image = strImagePath + "cute.png", keyword = "cute,good,nice,beauty", text = " is saying cute." });
            lstPingData.Add(new Data.pingdata() { id = "eating", name = "Eating", image = strImagePath + "eating.png", keyword = "eating,having,lunch,dinner", text = " is eating." });
            lstPingData.Add(new Data.pingdata() { id = "fine", name = "Fine", image = strImagePath + "fine.png", keyword = "fine,good,okay,ok", text = " is saying fine." });
            lstPingData.Add(new Data.pingdata() { id = "goingtolunch", name = "Going to lunch", image = strImagePath + "goingtolunch.png", keyword = "eating,having,lunch,dinner", text = " is going to lunch." });
            lstPingData.Add(new Data.pingdata() { id = "goodafternoon", name = "Good Afternoon", image = strImagePath + "goodafternoon.png", keyword = "afternoon,wish,hi", text = " is wishing good afternoon." });
            lstPingData.Add(new Data.pingdata() { id = "goodevening", name = "Good Evening", image = strImagePath + "goodevening.png", keyword = "evening,wish,hi", text = " is wishing good evening." });
            lstPingData.Add(new Data.pingdata() { id = "goodmorning", name = "Good Morning", image = strImagePath + "goodmorning.png", keyword = "morning,wish,hi", text = " is wishing good morning." });
            lstPingData.Add(new Data.pingdata() { id = "goodnight", name = "Good Night", image = strImagePath + "goodnight.png", keyword = "night,wish,hi", text = " is wishing good night." });
            lstPingData.Add(new Data.pingdata() { id = "goodwork", name = "Good Work", image = strImagePath + "goodwork.png", keyword = "work,praise,good", text = " is praising you good work." });
            lstPingData.Add(new Data.pingdata() { id = "great", name = "Great", image = strImagePath + "great.png", keyword = "great,praise,good", text = " is saying great." });
            lstPingData.Add(new Data.pingdata() { id = "hi", name = "Hi", image = strImagePath + "hi.png", keyword = "hi", text = " is saying hi." });
            lstPingData.Add(new Data.pingdata() { id = "how", name = "How", image = strImagePath + "how.png", keyword = "how", text = " is asking how." });
            // Keywords are comma-separated, and some contain spaces or a question mark, as here.
            lstPingData.Add(new Data.pingdata() { id = "howareyou", name = "How are you?", image = strImagePath + "howareyou.png", keyword = "how are you", text = " is asking, how are you?" });
            lstPingData.Add(new Data.pingdata() { id = "howisprogress", name = "How is progress?", image = strImagePath + "howisprogress.png", keyword = "how is progress?", text = " is asking your progress?" });
            lstPingData.Add(new Data.pingdata() { id = "istaskcompleted", name = "Is task completed?", image = strImagePath + "istaskcompleted.png", keyword = "status,task,progress?", text = " is asking your task status?" });
            lstPingData.Add(new Data.pingdata() { id = "leaving", name = "Leaving", image = strImagePath + "leaving.png", keyword = "leaving", text = " is leaving." });
            lstPingData.Add(new Data.pingdata() { id = "lol", name = "LOL", image = strImagePath + "lol.png", keyword = "lol", text = " is saying LOL." });
            lstPingData.Add(new Data.pingdata() { id = "love", name = "Love", image = strImagePath + "love.png", keyword = "love", text = " is sending love." });
            // Same name and text as "love" but with a distinct id and image, so the two are sent
            // and matched separately.
            lstPingData.Add(new Data.pingdata() { id = "love1", name = "Love", image = strImagePath + "love1.png", keyword = "love", text = " is sending love." });
            lstPingData.Add(new Data.pingdata() { id = "more", name = "More", image = strImagePath + "more.png", keyword = "more", text = " is asking more." });
            lstPingData.Add(new Data.pingdata() { id = "no", name = "No", image = strImagePath + "no.png", keyword = "no", text = " is saying no." });
            lstPingData.Add(new Data.pingdata() { id = "ok", name = "Ok", image = strImagePath + "ok.png", keyword = "ok", text = " is saying ok." });
            lstPingData.Add(new Data.pingdata() { id = "open", name = "Open", image = strImagePath + "open.png", keyword = "open", text = " sent open." });
            lstPingData.Add(new Data.pingdata() { id = "please", name = "Please", image = strImagePath + "please.png", keyword = "please,request", text = " is requesting you." });
            lstPingData.Add(new Data.pingdata() { id = "smile", name = "Smile", image = strImagePath + "smile.png", keyword = "smile,happy", text = " sent smile." });
            lstPingData.Add(new Data.pingdata() { id = "sorry", name = "Sorry", image = strImagePath + "sorry.png", keyword = "sorry,mistake,fault", text = " is saying sorry." });
            lstPingData.Add(new Data.pingdata() { id = "taskdone", name = "Task Done", image = strImagePath + "taskdone.png", keyword = "task done", text = " has completed task." });
            lstPingData.Add(new Data.pingdata() { id = "tea", name = "Tea", image = strImagePath + "tea.png", keyword = "tea", text = " is taking tea break." });
            lstPingData.Add(new Data.pingdata() { id = "thankyou", name = "Thank you", image = strImagePath + "thankyou.png", keyword = "thank you", text = " is saying thank you." });
            lstPingData.Add(new Data.pingdata() { id = "welldone", name = "Well done", image = strImagePath + "welldone.png", keyword = "well done,good", text = " is praising you." });
            lstPingData.Add(new Data.pingdata() { id = "what", name = "What", image = strImagePath + "what.png", keyword = "what", text = " is asking what." });
            lstPingData.Add(new Data.pingdata() { id = "when", name = "when", image = strImagePath + "when.png", keyword = "when", text = " is asking when." });
            lstPingData.Add(new Data.pingdata() { id = "why", name = "Why", image = strImagePath + "why.png", keyword = "why", text = " is asking why." });
            lstPingData.Add(new Data.pingdata() { id = "wine", name = "Wine", image = strImagePath + "wine.png", keyword = "wine", text = " is offering wine." });
            lstPingData.Add(new Data.pingdata() { id = "wonderfull", name = "Wonderfull", image = strImagePath + "wonderfull.png", keyword = "wonderfull,well done,good", text = " is praising you." });
            lstPingData.Add(new Data.pingdata() { id = "workstarted", name = "Work Started", image = strImagePath + "workstarted.png", keyword = "work started", text = " has started work." });
            lstPingData.Add(new Data.pingdata() { id = "yes", name = "Yes", image = strImagePath + "yes.png", keyword = "yes", text = " is saying yes." });

            // Starts empty and grows only through AddIOPingData.
            lstPingListData = new ObservableCollection<Data.inoutpingdata>();
        }
        /// <summary>
        /// Builds a display record and puts it at the top of the history. inout is "in" for a
        /// received sticker, which shows the author's name; any other value is treated as sent and
        /// shows the recipient's name. datetime must be a 12-digit yyyyMMddHHmm UTC string; if
        /// parsing fails, the exception is caught and logged and no record is added.
        /// </summary>
        public void AddIOPingData(string id, string text, string image, string authorid, string authorname, string recipientid, string recipientname, string datetime, string communityid, string communityname, string inout)
        {
            try
            {
                // Either way, name ends up as the other party's name.
                string name = ""; 
                if (inout == "in")
                {
                    name = authorname;
                }
                else
                {
                    name = recipientname; 
                }
                string datetimesort;
                // ParseExact returns a DateTime of unspecified kind, which ToLocalTime treats as
                // UTC, so a stamp ending in 1430 shows as 16:30 on a machine two hours ahead of
                // UTC.
                DateTime dt = DateTime.ParseExact(datetime, "yyyyMMddHHmm", System.Globalization.CultureInfo.CurrentCulture);
                dt = dt.ToLocalTime();
                // The raw datetime is also kept on the record; this formatted copy is only for
                // display.
                datetimesort = dt.ToString("d-MMM-yy HH:mm");
                
                // Inserting at index 0 keeps the newest ping first, and the ObservableCollection
                // raises a change so the bound list updates.
                lstPingListData.Insert(0, new Data.inoutpingdata()
                {
                    id = id,
                    text = text,
                    image = image,
                    authorid = authorid,
                    authorname = authorname,
                    recipientid = recipientid,
                    recipientname = recipientname,
                    displayname = name,
                    datetime = datetime,
                    displaydate  = datetimesort,
                    communityid = communityid,
                    communityname = communityname,
                    inout = inout,
                });
            }
            catch (Exception err)
            {
                // Only the stack trace is written; the caller gets no sign that the record was
                // skipped.
                Console.WriteLine(err.StackTrace);
            }
        }
    }
}
