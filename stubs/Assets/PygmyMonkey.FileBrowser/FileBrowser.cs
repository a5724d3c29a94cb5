// Stand-in for the PygmyMonkey FileBrowser asset: a native open-file dialog through Windows Forms.
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PygmyMonkey.FileBrowser
{
    public static class FileBrowser
    {
        // Modal, like the native panel: the callback (canceled, path) runs before this returns.
        // buttonText has no counterpart in OpenFileDialog and is not shown.
        public static void OpenFilePanel(string title, string startDirectory, string[] extensions, string buttonText, Action<bool, string> callback)
        {
            string path = null;
            Exception error = null;
            ThreadStart show = () =>
            {
                try
                {
                    using (var dialog = new OpenFileDialog { Title = title, InitialDirectory = startDirectory, Filter = Filter(extensions), Multiselect = false })
                        if (dialog.ShowDialog() == DialogResult.OK) path = dialog.FileName;
                }
                catch (Exception e) { error = e; }
            };
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA) show();
            else
            {
                var thread = new Thread(show);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            }
            if (error != null) UnityEngine.Debug.LogException(error);
            callback?.Invoke(string.IsNullOrEmpty(path), path);
        }

        static string Filter(string[] extensions)
        {
            if (extensions == null || extensions.Length == 0) return "All files (*.*)|*.*";
            string patterns = string.Join(";", extensions.Select(e => "*." + e.TrimStart('.')));
            return patterns + "|" + patterns;
        }
    }
}
