/*
 * Base for writing modes driven by the main window. It holds the MainWindow and supplies default
 * handlers for pointer, recognition-result, pad and display events, most of them empty, so a
 * derived mode overrides only what it needs. The defaults that do work push recognition results
 * into the candidate and symbol word lists and refresh the full-screen pad layout after a display
 * change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.IO.Pipes;

namespace BrireVex
{
    class WritingProcess
    {
        protected MainWindow mainWin;

        public WritingProcess(MainWindow mainWin)
        {
            this.mainWin = mainWin;
        }

        public virtual void ProcessInit() { }
        public virtual void NormalizeToDestRect(ref int xPos, ref int yPos) { }

        public virtual void LButtonDown()
        {
            // Only when an active pad exists and holds no ink yet is the main window made topmost
            // and the pad asked to move to topmost, so the first stroke brings both forward.
            if (mainWin.activeWritePad != null && !mainWin.activeWritePad.IsHasInk)
            {
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper(mainWin);
                Util.SetTopMost(windowInteropHelper.Handle);
                if (mainWin.activeWritePad != null)
                {
                    mainWin.activeWritePad.MoveToTopMost();
                }
            }
        }

        public virtual void SetCursorPos(int xPos, int yPos) { }
        public virtual void SingleWordProcess(WordRecogResult wordRecogResult)
        {
            MyTracer.WriteLine("Get Single Word", false);
            mainWin.CandidateWords.SetRecogData(wordRecogResult);
            mainWin.AIAdjustMenuItem.IsEnabled = true;

            mainWin.CandidateWords.ResetLastWord();
            mainWin.SymbolWords.ResetLastWord();

            // The first code unit of the recognized word becomes the focus character of the shared
            // send buffer.
            MainWindow.SendWordBuffer.FocusChar = (char)wordRecogResult.word[0];
        }

        public virtual void GestureProcess(WordRecogResult wordRecogResult) { }
        public virtual void LearnStrProcess(WordRecogResult wordRecogResult)
        {
            MyTracer.WriteLine("Get Learn Str", false);
            mainWin.CandidateWords.SetRecogData(wordRecogResult);

            mainWin.CandidateWords.ResetLastWord();
            mainWin.SymbolWords.ResetLastWord();

            // Unlike the single-word path, a learned string leaves the AI adjust item untouched
            // and resyncs the word lists with a null argument.
            mainWin.SyncWords(null);
        }
        public virtual void MultiWordProcess(RecogResultStructEx recogResultEx) { }

        public virtual char GetCharForPinyinMenu()
        {
            return '\0';
        }

        public virtual void CandidateClick() { }
        public virtual void ResizeWritingWindowToWritingPadPos() { }

        public virtual void PadRecogRequest(RecogPad pad) { }

        public virtual void DisplaySettingsChanged()
        {
            // The pad rectangle and middle line are recomputed first, so ProcessInit in a derived
            // mode sees the new screen geometry.
            mainWin.UpdateFullScreenPadRectNMiddleLine(mainWin.FullScreenRatio);
            ProcessInit();
        }

        public virtual void WritingPadTimeout(RecogPad pad) { }
    }
}
