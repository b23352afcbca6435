/*
 * Fills the shared text dictionary in CytazaStaticData from one of three sources: the web API, a
 * per-language .bin cache, or a bundled texts.txt. UpdateTextFromFile reads the cache first and
 * calls GetTextGroups only when no dictionary comes back. GetTextGroups fetches the group keys,
 * then the texts for those keys in the selected language, and writes both the texts and the
 * language list to disk. When it is offline or the group request comes back empty, it uses
 * GetDefaultTextsFromFile instead. UpdateLanguageList builds lstLanguageDetails and the default
 * language, and GetTextGroups later reads both. Status codes are 1 for the API or cache, 2 for the
 * bundled file, and 0 when an exception is swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using TelleTra.Model;

namespace TelleTra.Logic
{
    class TextsLibrary
    {

        /// <summary>
        /// Any nonzero intInternet tries the API. Zero goes straight to the bundled file.
        /// </summary>
        public int GetTextGroups(int intInternet)
        {
            int intStatus = 0;
            try
            {
                CommonFunction obCommonFun = CommonFunction.GetInstance();
                if (intInternet != 0)
                {
                    WebServiceAPI obj = new WebServiceAPI();
                    
                    // An empty reply is treated like having no connection and leads to the
                    // bundled-file fallback.
                    string strString = obj.GetPost(CytazaStaticData.strBaseAPIURL1, "textgroups", "", new string[0]);
                    if (strString != string.Empty)
                    {
                        TextGroupsResponse rspTextGroups = obj.GetServiceResponse(strString, typeof(TextGroupsResponse)) as TextGroupsResponse;
                        // Only the group keys are used. If the response or its list is null, this
                        // line throws and the method returns 0.
                        List<string> lstValues = rspTextGroups.list.Keys.ToList();
                        if ( lstValues != null)
                        {
                            BinaryFormating obBinFormat = new BinaryFormating();
                            CytazaStaticData.dicAllTexts = new Dictionary<string, string>();
                            string strRef = "";

                            // Joins the keys for the "ref" parameter. For example, groups "menu"
                            // and "calendar" give "menu,calendar" once the trailing comma is cut.
                            // With zero groups strRef stays empty, Remove(-1) throws, and the
                            // status is 0.
                            for (int i = 0; i < lstValues.Count; i++)
                            {
                                strRef += lstValues[i] + ",";
                            }
                            strRef = strRef.Remove(strRef.Length - 1);

                            strString = null;
                            // Uses the default language when none is selected, so the request and
                            // the cache file name below share one code.
                            CytazaStaticData.strSelectedLanguage = (CytazaStaticData.strSelectedLanguage != null && CytazaStaticData.strSelectedLanguage.Length > 0) ? CytazaStaticData.strSelectedLanguage : CytazaStaticData.strDefaultLanguage;

                            strString = obj.GetPost(CytazaStaticData.strBaseAPIURL1, "texts", "", new string[] { "ref", strRef, "la", CytazaStaticData.strSelectedLanguage });

                            // If the texts request returns nothing, dicAllTexts stays as the empty
                            // dictionary made above, and that empty dictionary is still cached.
                            if (!string.IsNullOrEmpty(strString))
                            {
                                CytazaStaticData.dicAllTexts = ((TextsResponse)obj.GetServiceResponse(strString, typeof(TextsResponse))).texts;
                            }

                            // Must run after the texts assignment so the month names come from the
                            // new language.
                            UpdateMonthArray();

                            // write data into file
                            obBinFormat.BinaryFormatingSerializing(CytazaStaticData.dicAllTexts, CytazaStaticData.strPathTextsFolder + CytazaStaticData.strSelectedLanguage + ".bin");

                            // After the step at the top of this block the selection is never
                            // empty, so this always equals strSelectedLanguage.
                            string strDownloadLang = CytazaStaticData.strSelectedLanguage != "" ? CytazaStaticData.strSelectedLanguage : CytazaStaticData.strDefaultLanguage;

                            // The flag becomes persistent because the whole language list is
                            // re-serialized just below. If lstLanguageDetails is null, Find throws
                            // and the status is 0.
                            LanguageDetails obDownloadLang = CytazaStaticData.lstLanguageDetails.Find(k => k.strId == strDownloadLang);
                            if (obDownloadLang != null)
                                obDownloadLang.blDownload = true;
                            
                            obBinFormat.BinaryFormatingSerializing(CytazaStaticData.lstLanguageDetails, CytazaStaticData.strPathTextsFolder + CytazaStaticData.strLanguageFileName);
                            // Reaches 1 even if a write failed, because the 0 returned by
                            // BinaryFormatingSerializing is not checked.
                            intStatus = 1;
                        }
                        else
                        {
                            intStatus = GetDefaultTextsFromFile(intInternet);
                        }
                    }
                    else
                    {
                        intStatus = GetDefaultTextsFromFile(intInternet);
                    }
                }
                else
                {
                    intStatus = GetDefaultTextsFromFile(intInternet);
                }
            }
            catch (Exception obError)
            {

            }
            return intStatus;

        }

        /// <summary>
        /// intInternet only matters when the cache yields no dictionary and GetTextGroups is
        /// called.
        /// </summary>
        public int UpdateTextFromFile(int intInternet,bool blStartUp=true)
        {
            int intStatus = 0;
            try
            {
                    try
                    {
                        // Reads the same folder + language + ".bin" path that GetTextGroups
                        // writes. A missing file gives null. A file holding another allowed type
                        // makes the cast throw; the exception is caught and the field keeps its
                        // previous value.
                        CytazaStaticData.dicAllTexts = (Dictionary<string, string>)(new BinaryFormating().BinaryFormattingDeserializing(CytazaStaticData.strPathTextsFolder + CytazaStaticData.strSelectedLanguage + ".bin"));
                    }
                    catch(Exception obEx)
                    {
                        Console.WriteLine(obEx.StackTrace);
                    }
                // A null here means no usable cache, so the network path is tried.
                if (CytazaStaticData.dicAllTexts == null)
                {
                    intStatus = GetTextGroups(intInternet);
                }
                else
                {
                    UpdateMonthArray();
                    intStatus=1;
                }
            }
            catch(Exception obEx)
            {

            }
            return intStatus;
        }

        /// <summary>
        /// Reads texts.txt from strTextsPath and keeps only its "en" dictionary, whatever language
        /// is selected. Returns 2, which is distinct from the API and cache result, or 0 if the
        /// file is missing or malformed. Month names are not refreshed on this path.
        /// </summary>
        private int GetDefaultTextsFromFile(int intInternet)
        {
            int intStatus = 0;
            try
            {
                BinaryFormating obBinFormat = new BinaryFormating();
                string strString = System.IO.File.ReadAllText(CytazaStaticData.strTextsPath + "texts.txt");
                string strSelectedLanguage = CytazaStaticData.strSelectedLanguage != "" ? CytazaStaticData.strSelectedLanguage : CytazaStaticData.strDefaultLanguage;
                CytazaStaticData.dicAllTexts = ((DefaultTextsResponse)new WebServiceAPI().GetServiceResponse(strString, typeof(DefaultTextsResponse))).en;
                intStatus = 2;
            }
            catch(Exception obEx)
            {

            }
            return intStatus;
        }
       

        /// <summary>
        /// Replaces lstLanguageDetails only when the reply has status 1 and a non-null list;
        /// otherwise the earlier values stay. Exceptions are swallowed.
        /// </summary>
        public void UpdateLanguageList(int intInternet)
        {
            try
            {
                WebServiceAPI obj = new WebServiceAPI();
                BinaryFormating obBinFormat = new BinaryFormating();
                string strString = obj.GetPost(CytazaStaticData.strBaseAPIURL1, "languages", "", new string[0]);

                if (strString != string.Empty)
                {
                    var rspLanguages = obj.GetServiceResponse(strString, typeof(LanguageResponse)) as LanguageResponse;

                    if (rspLanguages.status == 1 && rspLanguages.list != null)
                    {
                        CytazaStaticData.lstLanguageDetails = new List<LanguageDetails>();
                        CytazaStaticData.strDefaultLanguage = rspLanguages.@default;
                        List<string> lstKeys = rspLanguages.list.Keys.ToList();
                        List<string> lstValues = rspLanguages.list.Values.ToList();

                        // Keys and values come from the same dictionary, so index i pairs each
                        // language code with its display name. The code equal to @default gets
                        // blDefault.
                        for (int i = 0; i < lstKeys.Count; i++)
                        {
                            var pair = new KeyValuePair<string, string>(lstKeys[i], lstValues[i]);
                            LanguageDetails obLangDetailes = new LanguageDetails();
                            if (rspLanguages.@default == pair.Key)
                            {
                                obLangDetailes.blDefault = true;
                            }
                            
                            obLangDetailes.strId = pair.Key;
                            obLangDetailes.strName = pair.Value;

                            CytazaStaticData.lstLanguageDetails.Add(obLangDetailes);
                        }
                        // Only an empty selection is replaced here. A null selection stays null,
                        // and GetTextGroups handles that case.
                        if (CytazaStaticData.strSelectedLanguage == "")
                        {
                            CytazaStaticData.strSelectedLanguage = CytazaStaticData.strDefaultLanguage;
                        }
                        //write data into file
                        obBinFormat.BinaryFormatingSerializing(CytazaStaticData.lstLanguageDetails, CytazaStaticData.strPathTextsFolder + CytazaStaticData.strLanguageFileName);
                        // The version file is written only after a successful language reply, and
                        // after the list has been saved.
                        System.IO.File.WriteAllText(CytazaStaticData.strAppDataPath + CytazaStaticData.strAppVersionFileName, CytazaStaticData.appVersion);
                    }
                }
            }
            catch (Exception objEx)
            {

            }
        }

        /// <summary>
        /// Copies the twelve month titles into strMonth, from index 0 for "jantitle" to index 11
        /// for "dectitle". A missing key throws and stops at that month, leaving the later entries
        /// unchanged.
        /// </summary>
        private void UpdateMonthArray()
        {
            try
            {
                CytazaStaticData.strMonth[0] = CytazaStaticData.dicAllTexts["jantitle"];
                CytazaStaticData.strMonth[1] = CytazaStaticData.dicAllTexts["febtitle"];
                CytazaStaticData.strMonth[2] = CytazaStaticData.dicAllTexts["martitle"];
                CytazaStaticData.strMonth[3] = CytazaStaticData.dicAllTexts["aprtitle"];
                CytazaStaticData.strMonth[4] = CytazaStaticData.dicAllTexts["maytitle"];
                CytazaStaticData.strMonth[5] = CytazaStaticData.dicAllTexts["juntitle"];
                CytazaStaticData.strMonth[6] = CytazaStaticData.dicAllTexts["jultitle"];
                CytazaStaticData.strMonth[7] = CytazaStaticData.dicAllTexts["augtitle"];
                CytazaStaticData.strMonth[8] = CytazaStaticData.dicAllTexts["septitle"];
                CytazaStaticData.strMonth[9] = CytazaStaticData.dicAllTexts["octtitle"];
                CytazaStaticData.strMonth[10] = CytazaStaticData.dicAllTexts["novtitle"];
                CytazaStaticData.strMonth[11] = CytazaStaticData.dicAllTexts["dectitle"];
            }
            catch(Exception objEx)
            {

            }
        }

        /// <summary>
        /// Adds every key from keys.txt that the dictionary lacks, with an empty text, and rewrites
        /// the cache only if something was added. Splitting on commas does no trimming, so "a, b"
        /// yields the key " b". lstKeys is a snapshot, so a missing key listed twice makes the
        /// second Add throw, and the save is skipped.
        /// </summary>
        public void CampareKeyandText()
        {
            try
            {
                List<string> lstKeys = CytazaStaticData.dicAllTexts.Keys.ToList();
                string KeyList = System.IO.File.ReadAllText(CytazaStaticData.strTextsPath + "keys.txt");
                string[] muArrTest = KeyList.Split(',');
                int i = 0;
                for (int j = 0; j < muArrTest.Length; j++)
                {
                    bool contains = lstKeys.Contains(muArrTest[j]);
                    if (!contains)
                    {
                        CytazaStaticData.dicAllTexts.Add(muArrTest[j], "");
                        i = 1;
                    }
                }

                if (i == 1)
                    new BinaryFormating().BinaryFormatingSerializing(CytazaStaticData.dicAllTexts, CytazaStaticData.strPathTextsFolder + CytazaStaticData.strSelectedLanguage + ".bin");

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

    }

    public class LanguageResponse
    {
        public int status { get; set; }
        public Dictionary<string,string> list { get; set; }
        public Dictionary<string, string> languages { get; set; }

        public string @default { get; set; }

    }

    /// <summary>
    /// Shape of the text-groups reply. Only the keys of list are read.
    /// </summary>
    public class TextGroupsResponse
    {
        public int status { get; set; }
        public Dictionary<string, string> list { get; set; }      
    }
    /// <summary>
    /// Shape of the texts reply, mapping each text key to its translated string.
    /// </summary>
    public class TextsResponse
    {
        public int status { get; set; }
        public Dictionary<string, string> texts { get; set; }
    }
    /// <summary>
    /// Shape of texts.txt. Only the "en" dictionary is read.
    /// </summary>
    public class DefaultTextsResponse
    {
        public int status { get; set; }
        public Dictionary<string, string> en { get; set; }
    }
}
