using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;
using DialogueLibrary.CustomControl.Message.Logic;

namespace DialogueLibrary.Logic
{
    /// <summary>
    /// Writes the shown messages as a spreadsheet (.xlsx: one row per message: date, from, to, message, link, file);
    /// with blCollectFiles the attachments of those messages are listed in lstSaveFiles (to zip them beside it).
    /// </summary>
    public class WriteMessageExcelFile
    {
        public List<SaveFileData> lstSaveFiles = new List<SaveFileData>();

        public WriteMessageExcelFile(MessageLogic obMessageLogic, string strFilePath, bool blCollectFiles)
        {
            try
            {
                Dictionary<string, object> dicMessages = obMessageLogic.GetFilteredMessageString(false, blCollectFiles);
                List<string[]> lstRows = new List<string[]>() { new[] { "Date", "From", "To", "Message", "Link", "File" } };
                lstRows.AddRange((List<string[]>)dicMessages["Rows"]);
                if (blCollectFiles)
                    lstSaveFiles = (List<SaveFileData>)dicMessages["Files"];
                WriteXlsx(strFilePath, lstRows);
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }

        private static void Entry(ZipArchive obZip, string strName, string strXml)
        {
            using (StreamWriter obWriter = new StreamWriter(obZip.CreateEntry(strName).Open(), new UTF8Encoding(false)))
                obWriter.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + strXml);
        }

        /// <summary>A minimal SpreadsheetML workbook with one sheet of inline strings.</summary>
        public static void WriteXlsx(string strFilePath, List<string[]> lstRows)
        {
            StringBuilder sbSheet = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < lstRows.Count; r++)
            {
                sbSheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < lstRows[r].Length; c++)
                    sbSheet.Append("<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t xml:space=\"preserve\">" + SecurityElement.Escape(lstRows[r][c] ?? "") + "</t></is></c>");
                sbSheet.Append("</row>");
            }
            sbSheet.Append("</sheetData></worksheet>");
            if (File.Exists(strFilePath)) File.Delete(strFilePath);
            using (ZipArchive obZip = ZipFile.Open(strFilePath, ZipArchiveMode.Create))
            {
                Entry(obZip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Entry(obZip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Entry(obZip, "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Messages\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                Entry(obZip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Entry(obZip, "xl/worksheets/sheet1.xml", sbSheet.ToString());
            }
        }
    }
}

namespace DialogueLibrary.Logic
{
    /// <summary>
    /// Emoticons: the library's own set ships as pack images (DialogueLibCommonStaticData.strEmoticonsPath);
    /// at start the local emoji folder is made ready and the date of the check kept in strEmojisDt.
    /// </summary>
    public static class ClsEmojisDownload
    {
        public static void DownLoadAllEmojis()
        {
            try
            {
                if (string.IsNullOrEmpty(DialogueLibCommonStaticData.strEmojisPath)) return;
                DialogueLibCommonStaticData.CreateDirectory(DialogueLibCommonStaticData.strEmojisPath);
                File.WriteAllText(DialogueLibCommonStaticData.strEmojisPath + DialogueLibCommonStaticData.strEmojisDt, DateTime.Now.ToString("yyyyMMdd"));
            }
            catch (Exception ex) { Console.WriteLine(ex.StackTrace); }
        }
    }
}
