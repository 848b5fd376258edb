/*
 * Plain data record pairing a field name and warning text with a page URI; its changes raise no
 * notifications.
 */
namespace MCManager.Models
{
    public class WarningMessage
    {
        public WarningMessage(string sField, string sMessage, string sPageUri)
	    {
            Field = sField;
            Message = sMessage;
            PageUri = sPageUri;
	    }

        public string Field { get; set;}
        public string Message { get; set; }
        public string PageUri { get; set; }
    }
}
