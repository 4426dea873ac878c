/*
 * Checks the virtual-button table that HWPad.RegUse fills for the tablet driver, for SID 9 and for
 * another SID. The helper sets the SID, lets RegUse run until its driver call throws
 * DllNotFoundException, and then reads the filled struct from the private field aioWinTouch by
 * reflection. Everything asserted is therefore built before the driver is reached.
 */
using System;
using System.Reflection;
using Xunit;
using BrireVex;

namespace Tests
{
    /// <summary>
    /// The virtual-button table HWPad.RegUse builds for the tablet driver, up to the driver call
    /// (aiotpdll.dll, which is not here).
    /// </summary>
    public class HWPadTests
    {
        /// <summary>
        /// The window handle 42 and layout type 2 pass straight through and are checked in the
        /// struct.
        /// </summary>
        private static HWPad.AioWinTouch RegUse(ushort sid, bool useVirtualButtons, bool useExtendVirtualButtons, bool isMouseMode)
        {
            HWPad pad = new HWPad(new HWPad.AioTpIdentify());
            pad.m_hwID.usSecurityID = sid;
            Assert.Throws<DllNotFoundException>(() => pad.RegUse(new IntPtr(42), useVirtualButtons, useExtendVirtualButtons, 2, isMouseMode));
            return (HWPad.AioWinTouch)typeof(HWPad).GetField("aioWinTouch", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pad);
        }

        [Fact]
        public void RegUse_Sid9_ClearFinishThenTheSixteenExtendedButtons()
        {
            // SID 9 with both kinds of button and no mouse mode gives absolute reporting and 18
            // buttons: Clear and Finish first, then the 16 extended ones. The array itself is
            // always sized to AIOTP_MAX_VKBTN.
            HWPad.AioWinTouch touch = RegUse(9, true, true, false);

            Assert.Equal(new IntPtr(42), touch.hWndReport);
            Assert.Equal(2, touch.nLayoutType);
            Assert.Equal((uint)HWPad.AIOTP_REPORTMODE.AIOTP_REPORTMODE_ABS, touch.dwTpReportMode);
            Assert.Equal(0x1FFu, touch.dwReportKey);
            Assert.Equal(18, touch.nVkBtnSize);
            Assert.Equal(HWPad.AIOTP_MAX_VKBTN, touch.VkBtnArray.Length);
            Assert.Equal((uint)HWPad.VKBTN.VKBTN_CLEAR, touch.VkBtnArray[0].dwVkBtnID);
            Assert.Equal(0x1fff, touch.VkBtnArray[0].rtButton.Right);
            Assert.Equal((uint)HWPad.VKBTN.VKBTN_FINISH, touch.VkBtnArray[1].dwVkBtnID);
            Assert.Equal(0xe000, touch.VkBtnArray[1].rtButton.Left);
            Assert.Equal((uint)HWPad.VKBTN.VKBTN_FULLSCREEN, touch.VkBtnArray[2].dwVkBtnID);
            Assert.Equal(1060, touch.VkBtnArray[2].rtButton.Left);
            Assert.Equal((uint)HWPad.VKBTN.VKBTN_AL4, touch.VkBtnArray[10].dwVkBtnID);
            Assert.Equal(46602, touch.VkBtnArray[10].rtButton.Left);
            Assert.Equal(17u, touch.VkBtnArray[17].dwVkBtnID);
            Assert.Equal(65536, touch.VkBtnArray[17].rtButton.Right);
        }

        [Fact]
        public void RegUse_OtherSid_ThirteenExtendedButtonsOnly_MouseModeRelative()
        {
            // SID 1 without the Clear and Finish pair takes only the 13 extended buttons, starting
            // with Fullscreen. Mouse mode switches reporting to relative.
            HWPad.AioWinTouch touch = RegUse(1, false, true, true);

            Assert.Equal((uint)HWPad.AIOTP_REPORTMODE.AIOTP_REPORTMODE_REL, touch.dwTpReportMode);
            Assert.Equal(13, touch.nVkBtnSize);
            Assert.Equal((uint)HWPad.VKBTN.VKBTN_FULLSCREEN, touch.VkBtnArray[0].dwVkBtnID);
            Assert.Equal((uint)HWPad.VKBTN.VKBTN_EXCLAMATION, touch.VkBtnArray[11].dwVkBtnID);
            Assert.Equal(0x0000d2c3, touch.VkBtnArray[12].rtButton.Top);
            Assert.Equal(17u, touch.VkBtnArray[12].dwVkBtnID);

            // With neither kind of button requested, the array is left null.
            Assert.Null(RegUse(1, false, false, false).VkBtnArray);
        }
    }
}
