using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using AssistantLib.Data;
using AssistantLib.Logic;
using GalveLio.Data;
using GalveLio.Logic;

namespace PelreZo.Library
{
    /// <summary>
    /// A note as the notes list shows it.
    /// </summary>
    public class NoteData
    {
        public string strId { get; set; }
        public string strText { get; set; }
        public string strName { get; set; }
        /// <summary>Creator and creation time.</summary>
        public string strMeta { get; set; }
        /// <summary>Last change time.</summary>
        public string strEditingMeta { get; set; }
        /// <summary>live, queue, process or error.</summary>
        public string strQueueStatus { get; set; }
        /// <summary>Active, Draft, Complete, Inactive or Cancelled.</summary>
        public string strStatus { get; set; }
        public string strVerify { get; set; }
    }

    /// <summary>A note of the notes reply.</summary>
    public class NoteParsing
    {
        public string id { get; set; }
        public string name { get; set; }
        public string text { get; set; }
        public string creator { get; set; }
        public string created { get; set; }
        public string updated { get; set; }
        public string datastatus { get; set; }
    }

    /// <summary>Reply of the notes API.</summary>
    public class NotesParsingData
    {
        public int status { get; set; }
        public List<NoteParsing> list { get; set; }
    }

    /// <summary>
    /// The notes of a group: pages of 100 asked through the assistant, and notes saved through the queue.
    /// </summary>
    public class NotesLogic
    {
        /// <summary>Set while notes are selected: a click selects instead of viewing.</summary>
        public static bool blSelection = false;
        public int intPageNumber = 1;
        public List<NoteData> lstNotes = new List<NoteData>();
        public string strGroup = "none";
        public List<string> lstRemovableApis = null;
        private ClsQueueLogic obQueueLogic;
        private AssistantLogic obAssistantLogic;

        public NotesLogic(ClsQueueLogic obQueueLogic, AssistantLogic obAssistantLogic)
        {
            this.obQueueLogic = obQueueLogic;
            this.obAssistantLogic = obAssistantLogic;
        }

        /// <summary>
        /// Asks the assistant for the current page of the group's notes; the result comes back as "notes".
        /// </summary>
        public void GetNotesUsingAssistant(string strGroup)
        {
            try
            {
                if (this.strGroup != strGroup)
                    intPageNumber = 1;
                this.strGroup = strGroup;
                AssistantData obAssistantData = new AssistantData("notes", "notes", "notes", null, null, "");
                obAssistantData.parameters.Add("group", strGroup);
                obAssistantData.parameters.Add("page", intPageNumber.ToString());
                if (lstRemovableApis != null && lstRemovableApis.Count > 0)
                    obAssistantData.lstOtherRemovableAPIs = new List<string>(lstRemovableApis);
                obAssistantLogic.AddAPIInAssitant(obAssistantData, false, false, false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads a notes reply of the asked page; page 1 replaces the list (queued notes stay on top). Returns the notes added.
        /// </summary>
        public List<NoteData> HandleNotesResponse(string strResult, AssistantData obAssistantData)
        {
            List<NoteData> lstAdded = new List<NoteData>();
            try
            {
                int intPage = 1;
                if (obAssistantData != null && obAssistantData.parameters.ContainsKey("page"))
                    int.TryParse(obAssistantData.parameters["page"], out intPage);
                if (intPage == 1)
                    lstNotes.RemoveAll(k => k.strQueueStatus == "live");
                if (!string.IsNullOrEmpty(strResult))
                {
                    NotesParsingData obParsing = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue }.Deserialize<NotesParsingData>(strResult);
                    if (obParsing != null && obParsing.status == 1 && obParsing.list != null)
                    {
                        foreach (NoteParsing obNote in obParsing.list)
                        {
                            if (lstNotes.Exists(k => k.strId == obNote.id && k.strQueueStatus != "live"))
                                continue;
                            NoteData obNoteData = new NoteData()
                            {
                                strId = obNote.id,
                                strName = obNote.name,
                                strText = obNote.text ?? "",
                                strMeta = obNote.creator + " " + obNote.created,
                                strEditingMeta = obNote.updated,
                                strStatus = obNote.datastatus,
                                strQueueStatus = "live"
                            };
                            lstNotes.Add(obNoteData);
                            lstAdded.Add(obNoteData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lstAdded;
        }

        /// <summary>
        /// Queues a new note (newnote) of the group for each text; they are put on top of the list. strName: their name, if any.
        /// </summary>
        public List<NoteData> SaveNotes(List<string> lstTexts, string strGroup, string strName = null)
        {
            List<NoteData> lstAdded = new List<NoteData>();
            try
            {
                foreach (string strText in lstTexts)
                {
                    string strVerify = DateTime.Now.ToString("yyyyMMddHHmmssFFF") + lstAdded.Count;
                    NoteData obNoteData = new NoteData() { strId = strVerify, strVerify = strVerify, strText = strText, strName = strName, strMeta = DateTime.Now.ToString("dd-MMM-yyyy HH:mm"), strEditingMeta = "", strStatus = "Active", strQueueStatus = "queue" };
                    lstNotes.Insert(0, obNoteData);
                    lstAdded.Add(obNoteData);
                    Dictionary<string, string> dicData = new Dictionary<string, string>() { { "verify", strVerify }, { "group", strGroup }, { "text", strText } };
                    if (strName != null)
                        dicData.Add("name", strName);
                    AddInQueue("newnote", "add", strVerify, dicData);
                }
                obQueueLogic.StartQueue();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return lstAdded;
        }

        /// <summary>
        /// Queues the note's new text (editnote: verify, ref = the note's id, text); the note waits as "queue" until its result.
        /// </summary>
        public void EditNote(NoteData obNoteData, string strText)
        {
            try
            {
                obNoteData.strVerify = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                obNoteData.strText = strText;
                obNoteData.strEditingMeta = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");
                obNoteData.strQueueStatus = "queue";
                AddInQueue("editnote", "edit", obNoteData.strId, new Dictionary<string, string>() { { "verify", obNoteData.strVerify }, { "ref", obNoteData.strId }, { "text", strText } });
                obQueueLogic.StartQueue();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Queues a deletenote (verify, ref = the note's id) of each note and takes them out of the list.
        /// </summary>
        public void DeleteNotes(List<NoteData> lstDelete)
        {
            try
            {
                foreach (NoteData obNoteData in lstDelete)
                {
                    string strVerify = DateTime.Now.ToString("yyyyMMddHHmmssFFF") + lstDelete.IndexOf(obNoteData);
                    lstNotes.Remove(obNoteData);
                    AddInQueue("deletenote", "delete", obNoteData.strId, new Dictionary<string, string>() { { "verify", strVerify }, { "ref", obNoteData.strId } });
                }
                obQueueLogic.StartQueue();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void AddInQueue(string strApiName, string strOperation, string strObjectId, Dictionary<string, string> dicData)
        {
            ClsHeaderQueue obClsHeaderQueue = new ClsHeaderQueue();
            obClsHeaderQueue.intAttempt = 0;
            obClsHeaderQueue.isFileUploading = false;
            obClsHeaderQueue.strApiName = strApiName;
            obClsHeaderQueue.strObjectId = strObjectId;
            obClsHeaderQueue.strObjType = "note";
            obClsHeaderQueue.strOperation = strOperation;
            obClsHeaderQueue.strStatus = "queue";
            obClsHeaderQueue.strVerifyId = dicData["verify"];
            obClsHeaderQueue.objHashMapData = dicData;
            obQueueLogic.handleObject(obClsHeaderQueue);
        }

        /// <summary>
        /// A queue result of a note: the note becomes live with its server id, or error. Returns the note, null when not ours.
        /// </summary>
        public NoteData OnOperationResult(ClsQResultArgs e)
        {
            try
            {
                if (e.objClsHeaderQueue.strObjType != "note")
                    return null;
                NoteData obNoteData = lstNotes.Find(k => k.strVerify == e.objClsHeaderQueue.strVerifyId);
                if (obNoteData != null)
                {
                    Dictionary<string, object> dicResult = string.IsNullOrEmpty(e.strResult) ? null : new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(e.strResult);
                    if (dicResult != null && Convert.ToString(dicResult["status"]) == "1")
                    {
                        obNoteData.strQueueStatus = "live";
                        if (dicResult.ContainsKey("id"))
                            obNoteData.strId = Convert.ToString(dicResult["id"]);
                    }
                    else
                        obNoteData.strQueueStatus = "error";
                }
                return obNoteData;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return null;
        }
    }
}
