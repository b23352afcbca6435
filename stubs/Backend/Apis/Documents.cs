// Stand-in APIs of files (005 SolreVex): the Files tab's documents (DocumentsLogic with object type "file": files,
// newfile, editfile, deletefile, completefile, approvefile, draftfile, archivefile, file, renamefile, copyfile,
// viewfile as download API), the ObneRix file manager (ClsFilesLogic: files, file / directory and their delete /
// approve / archive / move variants, viewfile, newdirectory, editdirectory, editdescription) and the meetings'
// uploads (JiveLib: newfile, file with "meeting" answers the bytes). Files are records of kind "file" (the upload kept
// under strFilesFolder, "stored"), folders records of kind "directory"; "ref" is the parent (documents' owner or
// ObneRix folder, "root" at the top). The file APIs are open: ObneRix posts them without a session.
// Notes (006 PelreZo): notes (group, page of 100) and newnote (verify, group, text) on records of kind "note".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Backend
{
    public partial class BackendServer
    {
        void RegisterDocuments()
        {
            Api("newfile", r => SaveFile(AddRecord("file", r), r), true);
            Api("editfile", r =>
            {
                Dictionary<string, object> dicFile = FindRecord("file", ItemId(r));
                if (dicFile == null)
                    return Fail("norecord");
                lock (objLock)
                {
                    foreach (string strKey in new[] { "name", "description", "group" })
                        if (r.dicFields.ContainsKey(strKey))
                            dicFile[strKey] = r.Get(strKey);
                    if (r.Get("verify").Length > 0)
                        dicVerify[r.Get("verify")] = Convert.ToString(dicFile["id"]);
                }
                return SaveFile(dicFile, r);
            }, true);
            Api("files", r =>
            {
                List<Dictionary<string, object>> lstFiles, lstDirs;
                string strGroup = r.Get("group", "none"), strText = r.Get("text").ToLower(), strStatus = r.Get("status", "live").ToLower();
                lock (objLock)
                {
                    lstFiles = Records("file").Where(f => Parent(f) == r.Get("ref") && (r.Get("type").Length == 0 || Text(f, "type").Length == 0 || Text(f, "type") == r.Get("type"))
                        && (strGroup == "none" || strGroup.Length == 0 || Text(f, "group") == strGroup)
                        && (strStatus == "live" || Text(f, "datastatus").ToLower() == strStatus)
                        && (strText.Length == 0 || (Text(f, "name") + " " + Text(f, "filename") + " " + Text(f, "description")).ToLower().Contains(strText))
                        && (r.Get("from").Length == 0 || string.CompareOrdinal(Text(f, "date"), r.Get("from")) >= 0)
                        && (r.Get("to").Length == 0 || string.CompareOrdinal(Text(f, "date"), r.Get("to")) <= 0)).Select(FileReply).ToList();
                    lstDirs = Records("directory").Where(d => Parent(d) == r.Get("ref")).Select(FileReply).ToList();
                }
                lstFiles = Page(lstFiles, r);
                return Ok("datastatus", lstFiles.Count > 0 ? "1" : "0", "list", lstFiles, "files", lstFiles, "directories", lstDirs);
            }, true);
            Api("file", r =>
            {
                Dictionary<string, object> dicFile = FindRecord("file", ItemId(r));
                if (dicFile == null)
                    return Fail("norecord");
                if (r.Get("meeting").Length > 0)
                    return new FileReply() { strPath = Text(dicFile, "stored") };
                Dictionary<string, object> dicReply = Ok();
                lock (objLock)
                    foreach (KeyValuePair<string, object> obField in FileReply(dicFile))
                        dicReply[obField.Key] = obField.Value;
                return dicReply;
            }, true);
            Api("directory", r =>
            {
                Dictionary<string, object> dicDir = FindRecord("directory", r.Get("ref"));
                if (dicDir == null)
                    return Fail("norecord");
                lock (objLock)
                    return Ok("name", Text(dicDir, "name"), "filesize", Records("file").Where(f => Text(f, "ref") == r.Get("ref")).Sum(f => long.Parse(Text(f, "filesize") == "" ? "0" : Text(f, "filesize"))).ToString(),
                        "filetype", "Folder", "directorystatus", Text(dicDir, "datastatus"), "created", Text(dicDir, "created"), "description", Text(dicDir, "description"));
            }, true);
            Api("viewfile", r =>
            {
                Dictionary<string, object> dicFile = FindRecord("file", ItemId(r));
                return dicFile == null || !File.Exists(Text(dicFile, "stored")) ? (object)Fail("norecord") : new FileReply() { strPath = Text(dicFile, "stored") };
            }, true);
            foreach (string strKind in new[] { "file", "directory" })
            {
                string strRecordKind = strKind;
                Api("delete" + strKind, r => ChangeStatus(strRecordKind, r, null), true);
                Api("complete" + strKind, r => ChangeStatus(strRecordKind, r, "Complete"), true);
                Api("archive" + strKind, r => ChangeStatus(strRecordKind, r, "Complete"), true);
                Api("approve" + strKind, r => ChangeStatus(strRecordKind, r, "Active"), true);
                Api("draft" + strKind, r => ChangeStatus(strRecordKind, r, "Draft"), true);
                Api("move" + strKind, r =>
                {
                    Dictionary<string, object> dicRecord = FindRecord(strRecordKind, r.Get("ref"));
                    lock (objLock)
                    {
                        for (string strDir = r.Get("dir"); strDir != "root" && strDir.Length > 0; strDir = Text(FindRecord("directory", strDir) ?? new Dictionary<string, object>(), "ref"))
                            if (strDir == r.Get("ref") || FindRecord("directory", strDir) == null)
                                return Fail("wrongdirectory");
                        if (dicRecord == null)
                            return Fail("norecord");
                        dicRecord["ref"] = r.Get("dir");
                    }
                    return Ok("id", dicRecord["id"]);
                }, true);
            }
            Api("renamefile", r =>
            {
                Dictionary<string, object> dicFile = FindRecord("file", r.Get("ref"));
                if (dicFile == null || r.Get("filename").Trim().Length == 0)
                    return Fail("norecord");
                lock (objLock)
                {
                    dicFile["filename"] = r.Get("filename").Trim();
                    Touch(dicFile);
                }
                return Ok("id", dicFile["id"], "filename", dicFile["filename"], "filepath", "/files/" + dicFile["id"] + "/" + dicFile["filename"]);
            }, true);
            Api("copyfile", r =>
            {
                Dictionary<string, object> dicFile = FindRecord("file", r.Get("ref"));
                if (dicFile == null || r.Get("filename").Trim().Length == 0)
                    return Fail("norecord");
                Dictionary<string, object> dicCopy;
                lock (objLock)
                {
                    dicCopy = new Dictionary<string, object>(dicFile);
                    dicCopy["id"] = NewId();
                    dicCopy["name"] = r.Get("name");
                    dicCopy["description"] = r.Get("description");
                    dicCopy["filename"] = r.Get("filename").Trim();
                    dicCopy["stored"] = Path.Combine(strFilesFolder, dicCopy["id"] + "_" + Path.GetFileName(Text(dicFile, "stored")).Split(new[] { '_' }, 2).Last());
                    File.Copy(Text(dicFile, "stored"), Text(dicCopy, "stored"));
                    Touch(dicCopy);
                    Records("file").Add(dicCopy);
                }
                return Ok("id", dicCopy["id"]);
            }, true);
            Api("newdirectory", r =>
            {
                Dictionary<string, object> dicDir = AddRecord("directory", r);
                lock (objLock)
                {
                    dicDir["datastatus"] = "Active";
                    Touch(dicDir);
                }
                return Ok("id", dicDir["id"], "name", Text(dicDir, "name"), "datastatus", "Active");
            }, true);
            Api("editdirectory", r =>
            {
                Dictionary<string, object> dicDir = FindRecord("directory", r.Get("ref"));
                if (dicDir == null)
                    return Fail("norecord");
                lock (objLock)
                {
                    foreach (string strKey in new[] { "name", "description" })
                        if (r.dicFields.ContainsKey(strKey))
                            dicDir[strKey] = r.Get(strKey);
                    Touch(dicDir);
                    if (r.Get("verify").Length > 0)
                        dicVerify[r.Get("verify")] = Convert.ToString(dicDir["id"]);
                }
                return Ok("id", dicDir["id"], "name", Text(dicDir, "name"), "datastatus", Text(dicDir, "datastatus"));
            }, true);
            Api("editdescription", r =>
            {
                Dictionary<string, object> dicRecord = FindRecord(r.Get("type") == "file" ? "file" : "directory", r.Get("ref"));
                if (dicRecord == null)
                    return Fail("norecord");
                lock (objLock)
                {
                    dicRecord["description"] = r.Get("description");
                    if (r.Get("verify").Length > 0)
                        dicVerify[r.Get("verify")] = Convert.ToString(dicRecord["id"]);
                }
                return Ok("id", dicRecord["id"], "name", Text(dicRecord, "name"));
            }, true);

            Api("notes", r =>
            {
                int intPage;
                if (!int.TryParse(r.Get("page"), out intPage) || intPage < 1)
                    intPage = 1;
                List<Dictionary<string, object>> lstNotes;
                lock (objLock)
                    lstNotes = Records("note").Where(n => Text(n, "group") == r.Get("group", "none")).Reverse().Skip((intPage - 1) * 100).Take(100).ToList();
                return Ok("datastatus", lstNotes.Count > 0 ? "1" : "0", "list", lstNotes);
            });
            Api("newnote", r =>
            {
                if (r.Get("text").Trim().Length == 0)
                    return Fail("notext");
                Dictionary<string, object> dicNote = AddRecord("note", r);
                lock (objLock)
                {
                    dicNote["datastatus"] = "Active";
                    dicNote["creator"] = r.obAccount.dicFields.ContainsKey("name") ? r.obAccount.dicFields["name"] : r.obAccount.strId;
                    Touch(dicNote);
                }
                return Ok("id", dicNote["id"]);
            });
        }

        /// <summary>The item an API names: item, else ref.</summary>
        private static string ItemId(Request obRequest)
        {
            return obRequest.Get("item").Length > 0 ? obRequest.Get("item") : obRequest.Get("ref");
        }

        /// <summary>The parent of a record; a folder still named by its verify id (uploaded before it was made) by its id.</summary>
        private string Parent(Dictionary<string, object> dicRecord)
        {
            string strId;
            return dicVerify.TryGetValue(Text(dicRecord, "ref"), out strId) ? strId : Text(dicRecord, "ref");
        }

        private static string Text(Dictionary<string, object> dicRecord, string strKey)
        {
            object obValue;
            return dicRecord.TryGetValue(strKey, out obValue) && obValue != null ? Convert.ToString(obValue) : "";
        }

        private static void Touch(Dictionary<string, object> dicRecord)
        {
            dicRecord["updated"] = DateTime.Now.ToString("dd-MMM-yyyy HH:mm");
            dicRecord["date"] = DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>Keeps the uploaded file (if any) of a new or edited file record; the reply the queue reads.</summary>
        private Dictionary<string, object> SaveFile(Dictionary<string, object> dicFile, Request obRequest)
        {
            lock (objLock)
            {
                if (obRequest.lstFiles.Count > 0)
                {
                    UploadedFile obFile = obRequest.lstFiles[0];
                    foreach (UploadedFile obEach in obRequest.lstFiles)
                        File.WriteAllBytes(Path.Combine(strFilesFolder, dicFile["id"] + "_" + obRequest.lstFiles.IndexOf(obEach) + "_" + Path.GetFileName(obEach.strFileName)), obEach.arrData);
                    dicFile["stored"] = Path.Combine(strFilesFolder, dicFile["id"] + "_0_" + Path.GetFileName(obFile.strFileName));
                    dicFile["filename"] = Path.GetFileName(obFile.strFileName);
                    dicFile["filesize"] = obFile.arrData.Length.ToString();
                    dicFile["filetype"] = FileType(Path.GetExtension(obFile.strFileName));
                }
                else if (!dicFile.ContainsKey("stored"))
                {
                    Records("file").Remove(dicFile);
                    return Fail("nofile");
                }
                if (Text(dicFile, "name").Length == 0)
                    dicFile["name"] = dicFile["filename"];
                if (Text(dicFile, "datastatus").Length == 0)
                    dicFile["datastatus"] = "Active";
                Touch(dicFile);
                return Ok("id", Text(dicFile, "id"), "name", Text(dicFile, "name"), "filetype", Text(dicFile, "filetype"), "datastatus", Text(dicFile, "datastatus"));
            }
        }

        /// <summary>A file or folder as the lists and the details read it (documents and ObneRix names).</summary>
        private Dictionary<string, object> FileReply(Dictionary<string, object> dicRecord)
        {
            bool blFolder = !dicRecord.ContainsKey("stored");
            Dictionary<string, object> dicGroup = Text(dicRecord, "group").Length > 0 ? FindRecord("group", Text(dicRecord, "group")) : null;
            Dictionary<string, object> dicReply = new Dictionary<string, object>();
            foreach (string strKey in new[] { "id", "name", "description", "group", "filename", "filesize", "filetype", "created", "updated", "datastatus" })
                dicReply[strKey] = Text(dicRecord, strKey);
            dicReply["groupname"] = dicGroup == null ? "" : Text(dicGroup, "name");
            dicReply["dir"] = Parent(dicRecord);
            dicReply[blFolder ? "directorystatus" : "filestatus"] = Text(dicRecord, "datastatus");
            dicReply["filepath"] = blFolder ? "" : "/files/" + dicRecord["id"] + "/" + Text(dicRecord, "filename");
            dicReply["html"] = "";
            return dicReply;
        }

        /// <summary>delete (strStatus null) or set the status of the records named by item / ref (comma separated).</summary>
        private Dictionary<string, object> ChangeStatus(string strKind, Request obRequest, string strStatus)
        {
            List<string> lstDone = new List<string>();
            lock (objLock)
            {
                foreach (string strId in ItemId(obRequest).Split(','))
                {
                    Dictionary<string, object> dicRecord = FindRecord(strKind, strId);
                    if (dicRecord == null)
                        continue;
                    lstDone.Add(strId);
                    if (strStatus != null)
                    {
                        dicRecord["datastatus"] = strStatus;
                        Touch(dicRecord);
                    }
                    else if (strKind == "file")
                        Records("file").Remove(dicRecord);
                    else
                        DeleteDirectory(strId);
                }
            }
            return lstDone.Count == 0 ? Fail("norecord") : Ok("list", string.Join(",", lstDone), "volume", lstDone.Count.ToString(), "datastatus", strStatus ?? "");
        }

        private void DeleteDirectory(string strId)
        {
            foreach (Dictionary<string, object> dicChild in Records("directory").Where(d => Text(d, "ref") == strId).ToList())
                DeleteDirectory(Text(dicChild, "id"));
            Records("file").RemoveAll(f => Text(f, "ref") == strId);
            Records("directory").RemoveAll(d => Text(d, "id") == strId);
        }

        private static string FileType(string strExtension)
        {
            switch (strExtension.TrimStart('.').ToLower())
            {
                case "png": case "jpg": case "jpeg": case "bmp": case "tif": case "tiff": case "ico": return "Image";
                case "gif": return "AnImage";
                case "mp3": case "wav": case "wma": case "m4a": case "aac": case "ogg": return "Audio";
                case "mp4": case "avi": case "wmv": case "mov": case "mkv": case "mpg": case "mpeg": return "Video";
                case "pdf": case "doc": case "docx": case "xls": case "xlsx": case "ppt": case "pptx": case "rtf": case "odt": return "Document";
                case "txt": case "csv": case "log": case "xml": case "json": return "Text";
                case "htm": case "html": return "Html";
                default: return "Other";
            }
        }
    }
}
