/*
 * Connects handwriting recognition results to a native buffer library called through P/Invoke,
 * which serves a bubble toolbar and a translation feature. The two public switches
 * UseBubbleToolbar and UseTranslation share one load flag. Turning either one on initializes the
 * library, and it is uninitialized only when both end up off. pfnHBufDisable and pfnHBufEnableDic
 * decide which feature receives words, and SendInfoToBubbleInterface passes each recognized word
 * with its ink points to the library. StoreAiParam or StoreUpdateAiParam unpack a caller's
 * parameter block and its points into mPts, which ShowAIDlg then hands to the learning dialog, and
 * while translation is on a focus hook watches foreground windows.
 */
using System;
using System.Text;
using System.Windows;
using System.Runtime.InteropServices; // DllImport
using System.Windows.Threading;
using System.Windows.Interop;

namespace BrireVex
{
    class PPBubbleNTranslation
    {
        #region wordresult condition value
        /// <summary>
        /// Word-kind flag sent as wInFlag with each word; SendInfoToBubbleInterface picks
        /// Normal_Word for SINGLE results and Learn_String for LEARN_STR results.
        /// </summary>
        const int Normal_Word = 0;
        const int Learn_String = 1;
        const int RF_String = 2;
        #endregion
        /// <summary>
        /// Byte-packed so the managed layout matches the block read in StoreAiParam; hParent
        /// becomes the dialog owner, wLearnCode the character shown, nIndexAI the index given to
        /// AI_Learn, and nPointBufSize the count of points stored right after the struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct AIPARAM
        {
            public IntPtr hParent;
            public UInt16 wLearnCode;
            public Int32 nIndexAI;
            public Int16 ShapeMode;
            public Int16 nPointBufSize;
            public IntPtr pPointBuffer;

        }
        /// <summary>
        /// Same packed layout scheme for an update request; StoreUpdateAiParam reads it, then the
        /// nPointBufSize points stored right after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
        public struct UPDATE_AIPARAM
        {
            public UInt16 wLearnCode;
            public UInt16 wReplaceCode;
            public Int32 nIndexOriginalAI;
            public Int32 nIndexReplaceAI;
            public Int16 ShapeMode;
            public Int16 nPointBufSize;
            public IntPtr pPointBuffer;
        }

        /// <summary>
        /// Ink points from the latest StoreAiParam or StoreUpdateAiParam call; each call replaces
        /// the whole array.
        /// </summary>
        public PTTYPE[] mPts;
        AIPARAM mAIParam;
        public UPDATE_AIPARAM mUpdateAiParam;
        /// <summary>
        /// Set by Init and cleared by Uninit, so the library is initialized and uninitialized at
        /// most once per cycle.
        /// </summary>
        bool IsDllLoaded = false;

        #region config value

        const int CAND_SIZE                     = 1024;
        const string PPSendWord_Path            = "PPHBDLL.DLL";
        /// <summary>
        /// Every import below binds to a short exported name in the library file named above.
        /// </summary>
        [DllImport(PPSendWord_Path, EntryPoint = "HBI")]
        private static extern void pfnHBufInitialize();
        [DllImport(PPSendWord_Path, EntryPoint = "HBU")]
        private static extern void pfnHBufUninitialize();
        /// <summary>
        /// wInFlag takes a word-kind constant, nInCand the candidate count, nInStroke the pen-up
        /// count, and bIsBlockEnd a nonzero int to close the block.
        /// </summary>
        [DllImport(PPSendWord_Path, EntryPoint = "HAIWBTBW")]
        private static extern void pfnHAddInkWordToBufferW(UInt16 wInFlag, Int16 nInCand, 
                                                           UInt16[]    pCand, 
                                                           Int16[]     pAI, 
                                                           Int16       nInStroke, 
                                                           Int16       nStrokeBufSize, 
                                                           PTTYPE[]    pInStrokeBuffer,
                                                           Int32       bIsBlockEnd);
        [DllImport(PPSendWord_Path, EntryPoint = "HBED")]
        private static extern void pfnHBufEnableDic(Int32 bEnableDic);

        [DllImport(PPSendWord_Path, EntryPoint = "HBD")]
        private static extern void pfnHBufDisable(Int32 bDisable);

        [DllImport(PPSendWord_Path, EntryPoint = "HBSL")]
        private static extern void HBufSetLang(UInt32 dwLang);

        [DllImport(PPSendWord_Path, EntryPoint = "HBSSSV")]
        private static extern void HBufSetSameSoundVersion(UInt32 dwSSVersion);

        [DllImport(PPSendWord_Path, EntryPoint = "HPS")]
        private static extern void HPpenSettings(Int16 RecogType,
                                                 Int16 ShapeMode,
                                                 bool bEnglishAP);
        //PPHBDll 讀音模式旗標
        const int BRIREVEX_SS_B5GB                 = 0x01; //Bopomofo variants: Bopomofo B5 and GB
        /// <summary>
        /// Bit flags combined by GetPinyinType: one Bopomofo variant, optionally ORed with the
        /// Jyutping bit, e.g. 0x04 | 0x10 = 0x14.
        /// </summary>
        const int BRIREVEX_SS_GBB5                 = 0x02; //Bopomofo variants: Bopomofo B5 and GB
        const int BRIREVEX_SS_B5                   = 0x04; //Bopomofo variants: Bopomofo B5 only
        const int BRIREVEX_SS_GB                   = 0x08; //Bopomofo variants: Bopomofo GB_pinyin  only
        const int BRIREVEX_SS_HK                   = 0x10; //Jyutping only

        /// <summary>
        /// Used as both the minimum and the maximum of the hook's event range, so only focus
        /// changes reach WinEventProc.
        /// </summary>
        const uint EVENT_OBJECT_FOCUS           = 0x8005;

        #endregion

        /// <summary>
        /// Handle from SetWinEventHook; stays zero when the hook failed or was never started.
        /// </summary>
        private IntPtr HookIntPtr = IntPtr.Zero;
        /// <summary>
        /// Held in a static field so the delegate is not garbage collected while native code still
        /// calls it.
        /// </summary>
        private static readonly Util.WinEventDelegate procDelegate = new Util.WinEventDelegate(WinEventProc);

        /// <summary>
        /// The setter treats 1 as on and any other value as off.
        /// </summary>
        int _UseBubbleToolbar;
        bool _UseTranslation;

        public PPBubbleNTranslation()
        {
        }

        /// <summary>
        /// Clears both features through their setters; whenever either was on, those setters
        /// already end in Uninit, so the explicit call runs only if the flag is still set, and it
        /// leaves IsDllLoaded unchanged.
        /// </summary>
        public void ForceUninit()
        {
            this.UseTranslation = false;
            this.UseBubbleToolbar = 0;
            if (IsDllLoaded)
            {
                pfnHBufUninitialize();
            }
        }

        #region AI Parameter
        /// <summary>
        /// Reads the AIPARAM header at lpData, then copies the nPointBufSize points after it into a
        /// new mPts; with a count of 3 it reads points at header size + 0, + 4 and + 8. A count of
        /// zero gives an empty array. Always returns true.
        /// </summary>
        public bool StoreAiParam(IntPtr lpData)
        {
            // lpData points to an AIPARAM, followed by nPointBufSize PTTYPE points
            this.mAIParam = (AIPARAM)Marshal.PtrToStructure(lpData, typeof(AIPARAM));
            mPts = new PTTYPE[this.mAIParam.nPointBufSize];
            IntPtr pParam = new IntPtr(lpData.ToInt32() + Marshal.SizeOf(typeof(AIPARAM)));
            for (int i = 0; i < this.mAIParam.nPointBufSize; ++i)
            {
                mPts[i] = (PTTYPE)Marshal.PtrToStructure(pParam, typeof(PTTYPE));
                // Each point is taken to occupy 4 bytes in the source buffer.
                pParam += 4;
            }
            return true;
        }

        /// <summary>
        /// Same unpacking as StoreAiParam but with the UPDATE_AIPARAM header; it overwrites mPts
        /// and leaves mAIParam as it was.
        /// </summary>
        public bool StoreUpdateAiParam(IntPtr lpData)
        {
            this.mUpdateAiParam = (UPDATE_AIPARAM)Marshal.PtrToStructure(lpData, typeof(UPDATE_AIPARAM));
            mPts = new PTTYPE[this.mUpdateAiParam.nPointBufSize];
            IntPtr pParam = new IntPtr(lpData.ToInt32() + Marshal.SizeOf(typeof(UPDATE_AIPARAM)));
            for (int i = 0; i < this.mUpdateAiParam.nPointBufSize; ++i)
            {
                mPts[i] = (PTTYPE)Marshal.PtrToStructure(pParam, typeof(PTTYPE));
                pParam += 4;
            }
            return true;
        }

        /// <summary>
        /// Shows the learning dialog for the ink in mPts and the character in mAIParam, so
        /// StoreAiParam must run first. Handwriting input is locked while the modal dialog is open.
        /// On OK it teaches the entered character to the recognizer of write pad 0 and returns the
        /// first UTF-16 unit of the text; otherwise it returns '\0'.
        /// </summary>
        public char ShowAIDlg()
        {
            MainWindow mw = (MainWindow)Application.Current.MainWindow;

            AISettingDlg aidlg = new AISettingDlg();
            aidlg.HandWritingInk = mPts;
            
            // wLearnCode is a UTF-16 unit, converted here to a UTF-32 code for display.
            aidlg.CurrentChar = mw.activeWritePad.ConvertUTF16ToUTF32((short)this.mAIParam.wLearnCode);
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(aidlg);
            // Makes the caller's window the dialog owner even though it is not a WPF window.
            helper.Owner = this.mAIParam.hParent;
            mw.lockHandWriting();
            // Captured before the modal dialog takes focus, so focus can be handed back
            // afterwards.
            IntPtr hWnd = Util.GetForegroundWindow();

            aidlg.ShowDialog();

            Util.SetForegroundWindow(hWnd);
            mw.unlockHandWriting();

            if (aidlg.DialogResult == true)
            {
                // For text of two or more units, the first two units go through
                // ConvertUTF32ToUTF16 and element 0 of the result is learned; a single unit is
                // passed as is. The -1 and nIndexAI reach AI_Learn unchanged.
                if (aidlg.txtLearnWord.Text.Length > 1)
                {
                    mw.activeWritePad.GetAt(0).recognizer.AI_Learn((ushort)mw.activeWritePad.ConvertUTF32ToUTF16(aidlg.txtLearnWord.Text.Substring(0, 2))[0], -1, this.mAIParam.nIndexAI, mPts);
                }
                else
                    mw.activeWritePad.GetAt(0).recognizer.AI_Learn(aidlg.txtLearnWord.Text[0], -1, this.mAIParam.nIndexAI, mPts);

                // Only the first UTF-16 unit is returned, even when two units were used for
                // learning.
                return aidlg.txtLearnWord.Text[0];
            }
            // if failed, return 0
            return '\0';
        }
        #endregion
        #region Function
        /// <summary>
        /// Runs pfnHBufInitialize only when the flag is clear, so repeated calls from both setters
        /// are harmless.
        /// </summary>
        private void Init()
        {
            if (!IsDllLoaded)
            {
                pfnHBufInitialize();
                IsDllLoaded = true;
            }
        }
        private void Uninit()
        {
            if (IsDllLoaded)
            {
                pfnHBufUninitialize();
                IsDllLoaded = false;
            }
        }
        #endregion
        #region AddInkWordToBuffer
        /// <summary>
        /// Sends one recognition result to the library: kind flag, candidate count, candidate
        /// codes, AI values, stroke count and points, always marked as a block end. A null result
        /// is ignored. Result types other than SINGLE and LEARN_STR keep the flag value 0.
        /// </summary>
        public void SendInfoToBubbleInterface(WordRecogResult wordRecogResult)
        {            
            if (wordRecogResult == null) return;
            
            PTTYPE[] pPt = wordRecogResult.GetPTTYPEArray();
            int nIsLearnWordOrRFword = 0;
            PPRecognizer.ResultType rs_type = (PPRecognizer.ResultType)wordRecogResult.taskType;
            switch (rs_type)
            {
                #region Single Word, Symbol, Punctuation, Command message

                case PPRecognizer.ResultType.SINGLE:
                    nIsLearnWordOrRFword = Normal_Word;
                    break;

                #endregion                
                #region String
                case PPRecognizer.ResultType.LEARN_STR:
                   nIsLearnWordOrRFword = Learn_String;
                        break;
                #endregion
            }

            // Strokes are counted by pen-up markers, points whose x equals PP_PENUP_X; ink with
            // two such markers is sent as 2 strokes.
            Int16 nInPenUpCount = 0;
            for (int i = 0; i < pPt.Length; ++i)
                if (pPt[i].x == PPCommon.PP_PENUP_X) nInPenUpCount++;

            pfnHAddInkWordToBufferW((ushort)nIsLearnWordOrRFword, wordRecogResult.counter, wordRecogResult.word, 
                wordRecogResult.AI, nInPenUpCount, (short)pPt.Length, pPt, 1);
            
        }
        #endregion
        #region BubbleTranslation Settings

        /// <summary>
        /// Maps the configured engine to a language ID for HBufSetLang; traditional Chinese serves
        /// both for TC and as the fallback for any other engine.
        /// </summary>
        private uint GetKernelID()
        {
            AllConfig allconfig = (AllConfig)Application.Current.FindResource("AllConfig");
            uint LangType = (uint)Name_Mapping.Lang.LID_CHT;
            switch ((PPRecognizer.RecogEngine)allconfig.RecogEngine)
            {
                case PPRecognizer.RecogEngine.TC:
                    LangType = (uint)Name_Mapping.Lang.LID_CHT;                    
                    break;
                case PPRecognizer.RecogEngine.SC:
                    LangType = (uint)Name_Mapping.Lang.LID_CHS;                    
                    break;
                case PPRecognizer.RecogEngine.JPN:
                    LangType = (uint)Name_Mapping.Lang.LID_JPN;                    
                    break;
                case PPRecognizer.RecogEngine.KOR:
                    LangType = (uint)Name_Mapping.Lang.LID_KOR;                    
                    break;
                default:
                    LangType = (uint)Name_Mapping.Lang.LID_CHT;
                    break;
            }
            return LangType;
        }
        /// <summary>
        /// Picks B5GB when TC-to-SC mode and the simplified shape table are both on, else B5 when
        /// bit 4 of ShapeMode is set, else GB; Cantonese pronunciation adds the Jyutping bit, so B5
        /// with Canton gives 0x14.
        /// </summary>
        private int GetPinyinType()
        {
            AllConfig allconfig = (AllConfig)Application.Current.FindResource("AllConfig");
            int PinyinType = BRIREVEX_SS_B5GB;
            if ((allconfig.TurnOnTCSCMode & (int)PPRecognizer.TC_SCFlag.TC2SC) > 0 && (allconfig.ShapeMode & (int)Name_Mapping.ShapeTable.USE_SC_TABLE) > 0)
                PinyinType = BRIREVEX_SS_B5GB;
            else if ((allconfig.ShapeMode & 4) > 0)
                PinyinType = BRIREVEX_SS_B5;
            else
                PinyinType = BRIREVEX_SS_GB;

            if (allconfig.PronPinyinType == PronRelatedWord.PinyinType.Canton)
                PinyinType |= BRIREVEX_SS_HK;

            return PinyinType;
        }
        /// <summary>
        /// Sends the language, pronunciation flags and pen recognition settings to the library; the
        /// third HPpenSettings argument is always false here.
        /// </summary>
        public void setConfigInfo()
        {
            AllConfig allconfig = (AllConfig)Application.Current.MainWindow.FindResource("AllConfig");

            HBufSetLang(GetKernelID());

            HBufSetSameSoundVersion((uint)GetPinyinType());

            HPpenSettings((short)PPRecognizer.GetRecogType(allconfig.recogConfig), allconfig.ShapeMode, false);
        }
        #endregion
       
        /// <summary>
        /// Turning the toolbar on loads the library and enables sending (disable 0) unless
        /// translation is on, which keeps sending disabled. Turning it off disables sending and
        /// unloads the library unless translation still needs it. Assigning the current value does
        /// nothing.
        /// </summary>
        public int UseBubbleToolbar
        {
            set
            {
                if (_UseBubbleToolbar == value) return;
                _UseBubbleToolbar = value;
                if (_UseBubbleToolbar == 1)
                {
                    Init();
                    if (UseTranslation)
                    {
                        pfnHBufDisable(1);
                    }
                    else
                    {
                        pfnHBufDisable(0);
                    }
                }
                else
                {
                    pfnHBufDisable(1);
                    if (!UseTranslation) Uninit(); 
                }
            }
            get { return _UseBubbleToolbar; }                        
        }
        /// <summary>
        /// Turning translation on loads the library, disables buffered sending, enables the
        /// dictionary, checks the current foreground window at once, then installs the focus hook.
        /// Turning it off disables the dictionary, hands sending back to the toolbar if it is on or
        /// unloads the library otherwise, and removes the hook.
        /// </summary>
        public bool UseTranslation
        {
            get
            {
                return _UseTranslation;
            }
            set
            {
                if(_UseTranslation == value) return;
                _UseTranslation = value;
                if (_UseTranslation)
                {
                    Init();
                    pfnHBufDisable(1);
                    pfnHBufEnableDic(1);
                    DetectForeGroundInfo(Util.GetForegroundWindow());
                    StartWinHook();                    
                }
                else
                {
                    pfnHBufEnableDic(0);
                    if (this._UseBubbleToolbar == 1) //若開啟泡泡工具列, 則交由bubbleToolbar status決定送不送字
                        pfnHBufDisable(0);
                    else
                        Uninit();
                    StopWinHook();                    
                }
            }
        }
        /// <summary>
        /// Process and thread IDs of zero cover all of them, and events from this process are
        /// skipped; a failure is only logged and leaves HookIntPtr zero.
        /// </summary>
        private void StartWinHook()
        {
            Util.SetWinEventHookFlags flags = Util.SetWinEventHookFlags.WINEVENT_SKIPOWNPROCESS; 
            HookIntPtr = Util.SetWinEventHook(EVENT_OBJECT_FOCUS, EVENT_OBJECT_FOCUS, IntPtr.Zero, procDelegate, 0, 0, flags);
            if (HookIntPtr == IntPtr.Zero)
            {
                MyTracer.WriteLine("PPBubbleNTranslation SetWinEventHook failed!", false);
                return;
            }
            MyTracer.WriteLine("PPBubbleNTranslation SetWinEventHook success.", false);
            
        }
        private void StopWinHook()
        {
            Util.UnhookWinEvent(HookIntPtr);
        }

        /// <summary>
        /// Called for each focus event and checks the window that just received focus.
        /// </summary>
        private static void WinEventProc(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject,
                                        int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            DetectForeGroundInfo(hwnd);
        }
        /// <summary>
        /// Acts only on windows with a nonempty title. If the class is OpusApp or _wWG and the
        /// title contains Microsoft Word, it waits 1000 ms, then sends Left and then Right, so the
        /// caret ends where it began. Titles beyond 256 and class names beyond 100 characters are
        /// cut.
        /// </summary>
        static private void DetectForeGroundInfo(IntPtr HWND)
        {
            IntPtr hWnd = HWND;
            StringBuilder windowText = new StringBuilder(256);
            if (Util.GetWindowTextW(hWnd, windowText, 256) > 0)
            {
                int nClassName = 100;
                StringBuilder ClassName = new StringBuilder(nClassName);
                Util.GetClassNameW(hWnd, ClassName, nClassName);
                string str1 = ClassName.ToString();
                string str2 = windowText.ToString();

                if (str1.Equals("OpusApp") || str1.Equals("_wWG"))
                {
                    if (str2.IndexOf("Microsoft Word") != -1)
                    {                        
                        Util.KSleep(1000);
                        Util.SendKeys("{LEFT}", 1);
                        Util.SendKeys("{RIGHT}", 1);
                    }
                }
            }
        }
    }
}
