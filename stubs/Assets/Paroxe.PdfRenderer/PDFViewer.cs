// Stand-in for the Paroxe PDF renderer asset's viewer: keeps the loaded document; no page is rendered.
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
        public byte[] DataBuffer { get; private set; }
        public string Password { get; private set; }
        public int CurrentPageIndex { get; private set; }

        public void LoadDocumentWithBuffer(byte[] buffer, string password, int pageIndex)
        {
            DataBuffer = buffer;
            Password = password;
            CurrentPageIndex = pageIndex;
        }
    }
}

namespace Paroxe.PdfRenderer.Internal
{
    // The scripts import this namespace without using anything from it.
    internal static class Placeholder { }
}
