// Stand-in for the Windows COM library mshtml (no COM here): the document type the web browser's
// Document is cast to, with the title the project reads.
namespace mshtml
{
    public class HTMLDocument
    {
        public string title { get; set; }
    }
}
