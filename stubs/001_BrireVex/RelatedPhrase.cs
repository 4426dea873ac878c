// Stand-in for the phrase engine (related words and phrases, phrase correction, and its own
// custom-phrase window), a native component installed with the product on Windows and not in
// this repository. It has no phrases: the lists it gives are empty, PhraseCorrection leaves the
// result as it is, and it opens no window: OpenCustomPhraseManager reports at once that its
// window has closed, so the More menu comes back.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Interop;

namespace BrireVex
{
    public class RelatedPhrase
    {
        public enum ForeBack
        {
            Fore,
            Back
        }

        /// <summary>
        /// Sent by the custom-phrase window when it closes.
        /// </summary>
        public static uint UserPhraseWindowCloseNotify = Util.RegisterWindowMessage("USER_PHRASE_WINDOW_CLOSE_V8");

        public void Init(PPRecognizer.RecogEngine engine) { }
        public void ChangeLang() { }
        public void Uninit() { }
        public void PhraseCorrection(RecogResultStructEx recogResult) { }
        public void AddFrequency(int nPhraseDB, string strPhrase, bool bAdd = false) { }
        public void OpenCustomPhraseManager()
        {
            MainWindow.PostMessage(new WindowInteropHelper(Application.Current.MainWindow).Handle, (int)UserPhraseWindowCloseNotify, IntPtr.Zero, IntPtr.Zero);
        }

        public ObservableCollection<Phrase> GetForeBackWord(string str, ForeBack foreBack)
        {
            return new ObservableCollection<Phrase>();
        }

        public ObservableCollection<Phrase> GetRelatedPhrase(string str)
        {
            return new ObservableCollection<Phrase>();
        }
    }
}
