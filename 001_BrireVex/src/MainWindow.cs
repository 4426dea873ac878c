/*
 * Turns tablet pad reports into drawing points and on-screen actions for the handwriting window.
 * HWPadControl logs each report and posts an unmanaged copy to the helper window's queue.
 * HWPadControl_After decodes a report's flag bits, resumes the window from the tray when needed,
 * runs configured button commands and routes the pen point. When the virtual-button feature is on,
 * IsOnUpperBound claims points in two y-ranges, highlights or selects list, candidate, symbol and
 * key areas by hit index, and holds those points aside. Once the pen leaves that band they are
 * replayed into DrawPtQueue. Fields such as IsOccurDown and IsAlwaysInRegion carry state between
 * reports, so reports must arrive in stroke order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.IO;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using System.Windows.Media.Animation;

using System.IO.Compression;
using System.Security.Principal; // WindowsIdentity, WindowsPrincipal
using System.ServiceModel;
using System.ServiceProcess;

namespace BrireVex
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Message
        #region IsEasyaccess
        /// <summary>
        /// Decides whether a pen report belongs to the virtual-button band and, if so, turns it
        /// into hover feedback or an action. It returns true only when IsAlwaysInRegion is still
        /// set at the end of the call. The three ref flags are only read. The band decision is
        /// latched at pen-down and kept through moves until the pen leaves a wider band, tested
        /// further down. Any exception is logged and reported as false, so the caller then treats
        /// the point as ordinary writing.
        /// </summary>
        private bool IsOnUpperBound(int xPos, int yPos, ref Boolean PenDownMsg, ref Boolean PenMoveMsg, ref Boolean PenUpMsg)
        {
            try
            {
            // AllConfig is looked up on every call, so the current UseRFVirtualButton and
            // FullScreenWritingType values apply to each report.
            AllConfig allconfig = (AllConfig)this.FindResource("AllConfig");
            // The feature is off unless UseRFVirtualButton is exactly 1 and CheckIsRFType passes.
            // In either off case the method returns before touching any of the band state fields.
            if ((allconfig.UseRFVirtualButton != 1))
            {
                return false;
            }
            if (CheckIsRFType() == false)
            {
                return false;
            }

            /* Enter for UpperBorder*/
            if (PenDownMsg == true)
            {
                // IsOccurDown records that a down was seen here. Later moves and the up are acted
                // on only as part of a stroke that started while the feature was active.
                IsOccurDown = true;
                // A down enters the band in three ways: yPos 0..10024 in RFMode with
                // WritingPadWidget hidden; yPos 0..10024 with xPos at least 34952 and the widget
                // hidden; or yPos 55512..65536 regardless of x, mode or widget. Example: a down at
                // (1000, 60000) enters by the third clause. A down at (1000, 5000) outside RFMode
                // fails the second clause because xPos is below 34952, so the flag is false.
                if (((yPos >= 0 && yPos <= 10024) && (allconfig.FullScreenWritingType == AllConfig.WritingType.RFMode) && (WritingPadWidget.IsVisible == false)) || ((yPos >= 0 && yPos <= 10024) && (xPos >= 34952) && (WritingPadWidget.IsVisible == false)) || ((yPos <= 65536) && (yPos >= 55512)))
                {
                    IsAlwaysInRegion = true;
                }
                else
                {
                    // Clearing the flag on each down outside the band ends any latched state left
                    // by an earlier stroke.
                    IsAlwaysInRegion = false;
                }
            }
            // Undo the previous call's back/clear highlight before deciding anew, so only the item
            // under the current point ends up marked. PrevIsInRegion is raised whenever a report
            // was handled in the band or the band was just left.
            if (PrevIsInRegion == true)
            {
                MyTracer.WriteLine("Reset HightLight");

                Virtual_TextBack.Visibility = Visibility.Hidden;
                Virtual_TextClear.Visibility = Visibility.Hidden;

                TextBack.Visibility = Visibility.Visible;
                TextClear.Visibility = Visibility.Visible;

                PrevIsInRegion = false;
            }
             // The hover and highlight calls fill these with the item text and its position and
             // size, which CharTipWin.PPShow receives. They start at an empty string and -1.
             string HoverStr = "";
            Point point = new Point(-1, -1);
            Point size = new Point(-1, -1);
            // Inside the band each down, move and up is checked. PrevIsInRegion is set so the next
            // report begins by restoring the normal back and clear visuals.
            if (IsAlwaysInRegion == true)
            {
                PrevIsInRegion = true;
                // The raw down, move and up flags of each report handled in the band are logged
                // together.
                MyTracer.WriteLine(PenDownMsg.ToString() + " " + PenMoveMsg.ToString() + " " + PenUpMsg.ToString(), true);
                MyTracer.WriteLine("HightLight Item");
               

                // On pen-down, the index from GetInterSectedRectIndex picks what to highlight.
                // Indices 0-5 hover MultiWordList items, 6 and 7 swap in the virtual back and
                // clear visuals, 9-14 highlight candidate words 0-5, and 15-20 highlight symbol
                // words 0-5. The tip window opens only when the highlight call returns true. Index
                // 8 and all other values fall to default and do nothing.
                if (PenDownMsg == true)
                {
                    switch (GetInterSectedRectIndex(xPos, yPos))
                    {
                        case 0:
                            if (MultiWordList.MouseHoverItemAtIndex(0, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 1:
                            if (MultiWordList.MouseHoverItemAtIndex(1, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 2:
                            if (MultiWordList.MouseHoverItemAtIndex(2, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 3:
                            if (MultiWordList.MouseHoverItemAtIndex(3, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 4:
                            if (MultiWordList.MouseHoverItemAtIndex(4, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 5:
                            if (MultiWordList.MouseHoverItemAtIndex(5, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 6:
                            Virtual_TextBack.Visibility = Visibility.Visible;
                            TextBack.Visibility = Visibility.Hidden;
                            break;
                        case 7:
                            Virtual_TextClear.Visibility = Visibility.Visible;
                            TextClear.Visibility = Visibility.Hidden;
                            break;
                        case 9:
                            // The length test keeps the highlight index below the number of
                            // candidate characters. With WordString "ab", indices 9 and 10 proceed
                            // and 11 to 14 are skipped.
                            if (CandidateWords.WordString.Length > 0 && CandidateWords.SetHighLightStatus(0, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 10:
                            if (CandidateWords.WordString.Length > 1 && CandidateWords.SetHighLightStatus(1, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 11:
                            if (CandidateWords.WordString.Length > 2 && CandidateWords.SetHighLightStatus(2, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 12:
                            if (CandidateWords.WordString.Length > 3 && CandidateWords.SetHighLightStatus(3, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 13:
                            if (CandidateWords.WordString.Length > 4 && CandidateWords.SetHighLightStatus(4, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 14:
                            if (CandidateWords.WordString.Length > 5 && CandidateWords.SetHighLightStatus(5, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        // For symbols, the return value of SetHighLightStatus alone decides
                        // whether the tip is shown.
                        case 15:
                            if (SymbolWords.SetHighLightStatus(0, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 16:
                            if (SymbolWords.SetHighLightStatus(1, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 17:
                            if (SymbolWords.SetHighLightStatus(2, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 18:
                            if (SymbolWords.SetHighLightStatus(3, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 19:
                            if (SymbolWords.SetHighLightStatus(4, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 20:
                            if (SymbolWords.SetHighLightStatus(5, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;

                        default:
                            break;
                    }


                }


                // Moves repeat the pen-down mapping, but only after a down was seen. Dragging
                // across the areas therefore moves the highlight and tooltip with the pen.
                if (PenMoveMsg == true && IsOccurDown == true)
                {
                    switch (GetInterSectedRectIndex(xPos, yPos))
                    {
                        case 0:
                            if (MultiWordList.MouseHoverItemAtIndex(0, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 1:
                            if (MultiWordList.MouseHoverItemAtIndex(1, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 2:
                            if (MultiWordList.MouseHoverItemAtIndex(2, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 3:
                            if (MultiWordList.MouseHoverItemAtIndex(3, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 4:
                            if (MultiWordList.MouseHoverItemAtIndex(4, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 5:
                            if (MultiWordList.MouseHoverItemAtIndex(5, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 6:
                            Virtual_TextBack.Visibility = Visibility.Visible;
                            TextBack.Visibility = Visibility.Hidden;
                            break;
                        case 7:
                            Virtual_TextClear.Visibility = Visibility.Visible;
                            TextClear.Visibility = Visibility.Hidden;
                            break;
                        case 9:
                            if (CandidateWords.WordString.Length > 0 && CandidateWords.SetHighLightStatus(0, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 10:
                            if (CandidateWords.WordString.Length > 1 && CandidateWords.SetHighLightStatus(1, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 11:
                            if (CandidateWords.WordString.Length > 2 && CandidateWords.SetHighLightStatus(2, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 12:
                            if (CandidateWords.WordString.Length > 3 && CandidateWords.SetHighLightStatus(3, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 13:
                            if (CandidateWords.WordString.Length > 4 && CandidateWords.SetHighLightStatus(4, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 14:
                            if (CandidateWords.WordString.Length > 5 && CandidateWords.SetHighLightStatus(5, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);                               
                            }
                            break;
                        case 15:
                            if (SymbolWords.SetHighLightStatus(0, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 16:
                            if (SymbolWords.SetHighLightStatus(1, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 17:
                            if (SymbolWords.SetHighLightStatus(2, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 18:
                            if (SymbolWords.SetHighLightStatus(3, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 19:
                            if (SymbolWords.SetHighLightStatus(4, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;
                        case 20:
                            if (SymbolWords.SetHighLightStatus(5, ref HoverStr, ref point, ref size) == true)
                            {
                                CharTipWin.PPShow(HoverStr, point, size);
                            }
                            break;

                        default:
                            break;
                    }
                }
                // Lifting the pen commits whatever is under it. Indices 0-5 select a MultiWordList
                // item, 6 and 7 run the back and clear click handlers, 9-14 raise a candidate
                // click with the matching index, and 15-29 send a pad key command. Only the
                // position at the up matters; where the stroke began is not consulted.
                if (PenUpMsg == true && IsOccurDown == true)
                {
                    switch (GetInterSectedRectIndex(xPos, yPos))
                    {
                        case 0:
                            MultiWordList.SelectedItemAtIndex(0);
                            break;
                        case 1:
                            MultiWordList.SelectedItemAtIndex(1);
                            break;
                        case 2:
                            MultiWordList.SelectedItemAtIndex(2);
                            break;
                        case 3:
                            MultiWordList.SelectedItemAtIndex(3);
                            break;
                        case 4:
                            MultiWordList.SelectedItemAtIndex(4);
                            break;
                        case 5:
                            MultiWordList.SelectedItemAtIndex(5);
                            break;
                        case 6:
                            // The back and clear handlers receive a null sender and null
                            // arguments, so they must not depend on either.
                            TextBack_Click(null, null);
                            break;
                        case 7:
                            TextClear_Click(null, null);
                            break;
                        case 9:
                            if (CandidateWords.WordString.Length > 0)
                            {
                                // The handler is called directly with a WordButtonEventArgs built
                                // on ButtonBase.ClickEvent and the candidate index. The length
                                // guard above keeps that index within WordString.
                                CandidateWords_ButtonClick(CandidateWords, new CandidateWordButtonList.WordButtonEventArgs(ButtonBase.ClickEvent, 0));
                            }
                            break;
                        case 10:
                            if (CandidateWords.WordString.Length > 1)
                            {
                                CandidateWords_ButtonClick(CandidateWords, new CandidateWordButtonList.WordButtonEventArgs(ButtonBase.ClickEvent, 1));
                            }
                            break;
                        case 11:
                            if (CandidateWords.WordString.Length > 2)
                            {
                                CandidateWords_ButtonClick(CandidateWords, new CandidateWordButtonList.WordButtonEventArgs(ButtonBase.ClickEvent, 2));
                            }
                            break;
                        case 12:
                            if (CandidateWords.WordString.Length > 3)
                            {
                                CandidateWords_ButtonClick(CandidateWords, new CandidateWordButtonList.WordButtonEventArgs(ButtonBase.ClickEvent, 3));
                            }
                            break;
                        case 13:
                            if (CandidateWords.WordString.Length > 4)
                            {
                                CandidateWords_ButtonClick(CandidateWords, new CandidateWordButtonList.WordButtonEventArgs(ButtonBase.ClickEvent, 4));
                            }
                            break;
                        case 14:
                            if (CandidateWords.WordString.Length > 5)
                            {
                                CandidateWords_ButtonClick(CandidateWords, new CandidateWordButtonList.WordButtonEventArgs(ButtonBase.ClickEvent, 5));
                            }
                            break;
                        // Each key command is followed by the same reset. SendWordBuffer is
                        // emptied, recognition data and related-word lists are cleared,
                        // AIAdjustMenuItem is disabled and MultiWordList is emptied, so no earlier
                        // results stay offered after the key. The hit index is not the command
                        // code: index 15 sends 7, index 18 sends 12, and index 29 sends 0.
                        // Reordering these cases changes which command each area sends.
                        case 15:
                            HWPadVKBtnCommand(7);

                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 16:
                            HWPadVKBtnCommand(8);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 17:
                            HWPadVKBtnCommand(9);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 18:
                            HWPadVKBtnCommand(12);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 19:
                            HWPadVKBtnCommand(11);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 20:
                            HWPadVKBtnCommand(10);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 21:
                            HWPadVKBtnCommand(13);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 22:
                            HWPadVKBtnCommand(14);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 23:
                            HWPadVKBtnCommand(15);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 24:
                            HWPadVKBtnCommand(16);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 25:
                            HWPadVKBtnCommand(3);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 26:
                            HWPadVKBtnCommand(4);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 27:
                            HWPadVKBtnCommand(5);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 28:
                            HWPadVKBtnCommand(6);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;
                        case 29:
                            HWPadVKBtnCommand(0);
                            SendWordBuffer.Clear();
                            CandidateWords.SetRecogData(null);
                            AIAdjustMenuItem.IsEnabled = false;
                            BackRelatedWords.WordString = ""; PronounRelatedWords.WordString = ""; relatedPhraseListBox.DataContext = null;
                            MultiWordList.ClearContent();
                            break;


                        default:
                            break;

                    }

                    // After any up in the band, whatever was hit, the virtual back and clear
                    // visuals are swapped back for the normal ones.
                    Virtual_TextBack.Visibility = Visibility.Hidden;
                    Virtual_TextClear.Visibility = Visibility.Hidden;
                    TextBack.Visibility = Visibility.Visible;
                    TextClear.Visibility = Visibility.Visible;
                }
            }
            // Leaving the band is checked only on reports without a down flag. The test uses a
            // wider range than entry: yPos 0..15036 or 55512..65536, with no x or mode check.
            // Example: after a down at y 5000, a move at y 12000 keeps the band. A move at y 20000
            // clears IsAlwaysInRegion, so this call returns false, and PrevIsInRegion makes the
            // next call restore the visuals.
            if (PenDownMsg == false)
            {
                if (!((yPos >= 0 && yPos <= 15036) || (yPos <= 65536) && (yPos >= 55512)))
                {
                    if (IsAlwaysInRegion == true)
                    {
                        IsAlwaysInRegion = false;

                        PrevIsInRegion = true;
                    }
                }
            }

            // IsOccurDown is cleared only after the up has been handled above, so the up itself
            // still passes the IsOccurDown checks.
            if (PenUpMsg == true)
            {
                IsOccurDown = false;
            }
            /* Leave for UpperBorder*/
            if (IsAlwaysInRegion == true)
            {
                return true;
            }
            else
            {
                return false;
            }
            }
            catch(Exception e)
            {
                MyTracer.WriteLine("IsOnUpperBound : " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Handles one decoded report in a fixed order: tray wake-up, configured button commands,
        /// then the pen point, which goes either to band handling or into DrawPtQueue. lParam must
        /// point to an AioTpReport; a zero pointer is ignored.
        /// </summary>
        private void HWPadControl_After(IntPtr wParam, IntPtr lParam)
        {
            if (lParam.ToInt32() == 0)
            {
                return;
            }
            HWPad.AioTpReport rpt = (HWPad.AioTpReport)Marshal.PtrToStructure(lParam, typeof(HWPad.AioTpReport));
            // Each flag is one bit of dwButtonFlag: 0x0004 btn_lm, 0x0040 btn_mm, 0x0010 btn_rm,
            // 0x0001 move, 0x0080 down, 0x0100 up. A report can carry several at once; for
            // example, 0x0081 is a down together with a move.
            var btn_lm = (rpt.dwButtonFlag & 0x0004) != 0 ? true : false;
            var btn_mm = (rpt.dwButtonFlag & 0x0040) != 0 ? true : false;
            var btn_rm = (rpt.dwButtonFlag & 0x0010) != 0 ? true : false;

            var pen_move = (rpt.dwButtonFlag & 0x0001) != 0 ? true : false;
            var pen_down = (rpt.dwButtonFlag & 0x0080) != 0 ? true : false;
            var pen_up = (rpt.dwButtonFlag & 0x0100) != 0 ? true : false;

            // While the pad is disabled and the window is visible, the report is dropped. With the
            // window hidden, a button press only resumes from the tray and enables the pad, and
            // the button itself is not run. A pen-down resumes, enables and falls through, so that
            // down starts a stroke. Other reports fall through unchanged.
            if (mEnableHWPad == false)
            {
                if (this.IsVisible == true)
                {
                    return;
                }
                else if (btn_lm || btn_mm || btn_rm)
                {
                    ResumeFromSystemTray();

                    mEnableHWPad = true;
                    return;
                }
                else if (pen_down)
                {
                    ResumeFromSystemTray();

                    mEnableHWPad = true;
                }
            }

            // Each pressed button runs its configured command. If a command throws, the error is
            // logged and the rest of the report is skipped, including later buttons and the pen
            // point.
            AllConfig allconfig = (AllConfig)this.FindResource("AllConfig");
            if (btn_lm)
            {
                try
                {
                    HWPadBtnCommand(allconfig.LeftBtnCommand);
                }
                catch(Exception e)
                {
                    MyTracer.WriteLine(e.Message);
                    return;
                }
            }
            if (btn_mm)
            {
                try
                {
                    // In mouse mode the middle button always sends command 9 instead of
                    // MiddleBtnCommand.
                    if (allconfig.IsMouseMode == true)
                    {
                        HWPadBtnCommand(9);
                    }
                    else
                    {
                        HWPadBtnCommand(allconfig.MiddleBtnCommand);
                    }
                }
                catch(Exception e)
                {
                    MyTracer.WriteLine(e.Message);
                    return;
                }
            }
            if (btn_rm)
            {
                MyTracer.WriteLine("bMouseAction_RBtnUp Press");
                try
                {
                    HWPadBtnCommand(allconfig.RightBtnCommand);
                }
                catch(Exception e)
                {
                    MyTracer.WriteLine(e.Message);
                    return;
                }
            }

            int posX = rpt.lPosX;
            int posY = rpt.lPosY;
            // lAngle is stored in mPowerAmount on every report that reaches this point, before any
            // return below.
            mPowerAmount = rpt.lAngle;
            // The band test runs only while IgnoreUpperBorder is false. Once a point lands outside
            // the band, the else branch sets the flag, and later reports skip IsOnUpperBound for
            // as long as it stays set.
            if (IgnoreUpperBorder == false && IsOnUpperBound(posX, posY, ref pen_down, ref pen_move, ref pen_up) == true)
            {
                MyTracer.WriteLine("Before Normalized : " + posX.ToString() + " " + posY.ToString(),true);
                // Band points are normalized into the destination rectangle and held in
                // DrawPtQueue_OutterBffer instead of DrawPtQueue. A stroke that starts in the band
                // can then still be drawn if it later leaves the band.
                writingProcess.NormalizeToDestRect(ref posX, ref posY);            

                if (pen_down)
                {
                    // bIsPenDown_ForOutter gates buffering of band moves and the up, so no move is
                    // buffered without a band down before it.
                    DrawPtQueue_OutterBffer.Enqueue(new PPPoint(PPPointType.Down, posX, posY, true));

                    bIsPenDown_ForOutter = true;
                }
                if (pen_move && bIsPenDown_ForOutter == true)
                {
                    DrawPtQueue_OutterBffer.Enqueue(new PPPoint(PPPointType.Move, posX, posY, true));
                }
                // A stroke that ends inside the band is discarded. Its buffered points are cleared
                // and never reach DrawPtQueue.
                if (pen_up && bIsPenDown_ForOutter == true)
                {
                    DrawPtQueue_OutterBffer.Clear();
                    bIsPenDown_ForOutter = false;
                }

                // Band reports stop here: nothing is added to DrawPtQueue and no pen sound plays.
                return;
            }
            else
            {
                // The point is outside the band, or the band test is off. bIsPenDown_ForOutter is
                // cleared so no later band move is buffered against an old down.
                IgnoreUpperBorder = true;
                bIsPenDown_ForOutter = false;                
            }
                // Buffered band points are replayed into DrawPtQueue in their original order, with
                // the same side effects as live points. Example: a down at y 5000 and a move at y
                // 8000 are buffered; a move at y 20000 then fails the band test, flushes both
                // here, and is queued after them. Buffered points keep true as their last PPPoint
                // argument, while live points below use false.
                while (DrawPtQueue_OutterBffer.Count() > 0)
                {

                    MyTracer.WriteLine("DrawPtQueue_OutterBffer.count : " + DrawPtQueue_OutterBffer.Count().ToString());

                    PPPoint ppp_outter = DrawPtQueue_OutterBffer.Dequeue();
                    // An exception in a side effect is logged, and the point is still queued after
                    // the try, so the replayed sequence stays complete.
                    try
                    {
                        switch (ppp_outter.Type)
                        {
                            case PPPointType.Down:
                                {
                                    unregisterPopup(openedPopup);
                                    // A replayed Down does the same work as a live one: it closes
                                    // the open popup, marks the pen down, resets mRecordPts and
                                    // calls LButtonDown.
                                    bIsPenDown = true;
                                    mRecordPts = 1;
                                    writingProcess.LButtonDown();

                                    PtCount++;
                                    RefreshPadBtnIsEnable();

                                    break;
                                }
                            case PPPointType.Move:
                                {
                                    if (bIsPenDown)
                                    {
                                        PtCount++;
                                    }
                                    break;
                                }
                            case PPPointType.Up:
                                {
                                    if (bIsPenDown)
                                    {
                                        PtCount++;
                                        PtCount = 0;
                                    }
                                    bIsPenDown = false;

                                    break;
                                }
                        }                    
                    }
                    catch (Exception e)
                    {
                        MyTracer.WriteLine("DrawPtQueue_OutterBffer : " + e.Message);
                    }
                    DrawPtQueue.Enqueue(ppp_outter);
                }
                MyTracer.WriteLine("Before Normalized : " + posX.ToString() + " " + posY.ToString(),true);
                // The current point is normalized and queued only after the flush, so it follows
                // the replayed points.
                writingProcess.NormalizeToDestRect(ref posX, ref posY);            
                
                // Down, up and move are handled in that order. In a report that carries both up
                // and move, the move is ignored because the up clears bIsPenDown first.
                if (pen_down)
                {
                    unregisterPopup(openedPopup);
                    bIsPenDown = true;
                    mRecordPts = 1;
                    writingProcess.LButtonDown();

                    DrawPtQueue.Enqueue(new PPPoint(PPPointType.Down, posX, posY, false));
                    MyTracer.WriteLine("Down : " + posX.ToString() + " " + posY.ToString());
                    PtCount++;
                    RefreshPadBtnIsEnable();
                    // Only live downs play the pen sound; replayed downs are silent.
                    PlayPenSound();
                }
                // An up without a preceding down is not queued, but it still clears bIsPenDown.
                if (pen_up)
                {
                    if (bIsPenDown)
                    {
                        DrawPtQueue.Enqueue(new PPPoint(PPPointType.Up, posX, posY, false));
                        MyTracer.WriteLine("Up : " + posX.ToString() + " " + posY.ToString());
                        PtCount++;
                        PtCount = 0;                        
                    }
                    bIsPenDown = false;
                }
                // mRecordPts thins the moves: only moves seen while it equals 1 are queued. For
                // SID 22 it counts 1, 2 and then wraps 3 back to 1, so after a down the first,
                // third and fifth moves are queued and the others are dropped. For any other SID
                // it stays 1 and every move is queued. PtCount still counts every move.
                if (pen_move && bIsPenDown)
                {
                    if (mRecordPts == 1)
                    {
                        DrawPtQueue.Enqueue(new PPPoint(PPPointType.Move, posX, posY, false));
                    }
                    if (hwPad.GetSID() == 22)
                    {
                        if (++mRecordPts == 3)
                        {
                            mRecordPts = 1;
                        }
                    }
                    MyTracer.WriteLine("Move : " + posX.ToString() + " " + posY.ToString());
                    PtCount++;
                }
        }
        /// <summary>
        /// Receives raw reports. Each one is logged, and a copy is posted to the helper window's
        /// message queue instead of being handled here. A wParam of 123456 first drives
        /// activeWritePad through one stroke, from the normalized form of raw (0,0) to that of raw
        /// (0x10000,0x10000). That stroke runs even when lParam is zero.
        /// </summary>
        private void HWPadControl(IntPtr wParam, IntPtr lParam)
        {
            if (wParam.ToInt32() == 123456)
            {
                int posX, posY;
                posX = posY = 0;
                writingProcess.NormalizeToDestRect(ref posX, ref posY);
                activeWritePad.LButtonDown(0, posX, posY, 0);
                activeWritePad.MouseMove(0, posX, posY, 0);

                posX = posY = 0x10000;
                writingProcess.NormalizeToDestRect(ref posX, ref posY);
                activeWritePad.MouseMove(0, posX, posY, 0);
                activeWritePad.LButtonUp(0, posX, posY, 0);
            }
            if (lParam.ToInt32() == 0)
            {
                return;
            }
            // The logging block reads the report through its own variable, and aiotp_rpt is what
            // gets posted.
            HWPad.AioTpReport aiotp_rpt = (HWPad.AioTpReport)Marshal.PtrToStructure(lParam, typeof(HWPad.AioTpReport));
            {
                HWPad.AioTpReport aiotp_rpt_back = new HWPad.AioTpReport();
                aiotp_rpt_back = aiotp_rpt;
                MyTracer.WriteLine("HWPadControl, AioTpReport(x,y,p) : " + aiotp_rpt_back.lPosX.ToString() + " " + aiotp_rpt_back.lPosY.ToString() + " " + aiotp_rpt_back.lPressure.ToString());
            }
            // PostMessage returns without waiting, so the report is copied into newly allocated
            // unmanaged memory that outlives this call. This method does not free the buffer; its
            // pointer travels as lParam with _Handle_Aiotp_Msg to the window behind
            // _helper.Handle.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(HWPad.AioTpReport)));
            Marshal.StructureToPtr(aiotp_rpt, ptr, true);
            PostMessage(_helper.Handle, (int)_Handle_Aiotp_Msg, (IntPtr)0, ptr);
        }
        #endregion

        #endregion

        /// <summary>
        /// Forwards the recognition request for the given pad to writingProcess unchanged.
        /// </summary>
        public void PadRecogRequest(RecogPad pad)
        {
            writingProcess.PadRecogRequest(pad);
        }

        /// <summary>
        /// Plays the configured pen sound when PenSound is nonzero. PenSoundLocation is read as a
        /// relative URI and resolved through Application.GetResourceStream. SoundPlayer.Play plays
        /// the stream without blocking the caller, so the pen-down handling continues at once.
        /// </summary>
        private void PlayPenSound()
        {
            AllConfig ac = (AllConfig)this.FindResource("AllConfig");
            if (ac.PenSound == 0)
            {
                return;
            }
            System.Media.SoundPlayer sp = new System.Media.SoundPlayer();
            System.IO.Stream ss = Application.GetResourceStream(new System.Uri(ac.PenSoundLocation, UriKind.Relative)).Stream;
            sp.Stream = ss;
            sp.Play();
        }

        /// <summary>
        /// Replaces the window's own rendering with nothing. What appears on screen comes from the
        /// window's child elements.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
        }

        /// <summary>
        /// Copies a marshalable structure into a new byte array. The array length is
        /// Marshal.SizeOf, the unmanaged size, which is the layout the bytes follow. The temporary
        /// unmanaged buffer is freed in finally, even when marshaling throws.
        /// </summary>
        private static byte[] StructToBytes(object structObj)
        {
            int structSize = Marshal.SizeOf(structObj);
            IntPtr buffer = Marshal.AllocHGlobal(structSize);
            try
            {
                Marshal.StructureToPtr(structObj, buffer, false);
                byte[] bytes = new byte[structSize];
                Marshal.Copy(buffer, bytes, 0, structSize);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Rebuilds a strcutType value from the first Marshal.SizeOf(strcutType) bytes of the
        /// array. Extra bytes are ignored, and an array that is too short makes Marshal.Copy throw
        /// before anything is built. The buffer is freed in finally either way.
        /// </summary>
        private static object BytesToStruct(byte[] bytes, Type strcutType)
        {
            int structSize = Marshal.SizeOf(strcutType);
            IntPtr buffer = Marshal.AllocHGlobal(structSize);
            try
            {
                Marshal.Copy(bytes, 0, buffer, structSize);
                return Marshal.PtrToStructure(buffer, strcutType);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
