/*
 * Delegate for a server request: a URL plus string arguments, returning a string.
 */
namespace DialogueLibrary.CustomControl
{
    delegate string delRequestToServer(string strUrl, params string[] strPar);
}
