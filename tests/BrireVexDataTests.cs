/*
 * Checks the data formats the main window reads, each test building a small input in memory or in
 * a temporary file and asserting what the reader gives back. The tests cover a signed config that
 * fails its check, recognition-result JSON and its ink, the UI string tables against the shipped
 * CHT table, a device-profile SID range, symbol shape conversion, stray-point removal, property
 * copying and the bridge's pipe messages. FlyPointRemover's calls are static, so its test drives
 * one whole stroke from pen-down to pen-up.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Xunit;
using BrireVex;

namespace Tests
{
    /// <summary>
    /// The data the main window reads: the signed config, the engine's results, the UI strings and
    /// the voice-pen bridge's messages.
    /// </summary>
    public class BrireVexDataTests
    {
        [Fact]
        public void SignedConfig_WithASignatureThatDoesNotVerify_IsRefused()
        {
            string path = Path.GetTempFileName();
            try
            {
                // The data and the signature are Base64 in d and s under doc. The 128 signature
                // bytes are not a signature of this data, so the reader is expected to return an
                // empty string instead of the profile.
                string data = Convert.ToBase64String(Encoding.UTF8.GetBytes("<profile><rule/></profile>"));
                string sign = Convert.ToBase64String(new byte[128]);
                File.WriteAllText(path, "<doc><d>" + data + "</d><s>" + sign + "</s></doc>");
                Assert.Equal("", PPSecurity.LoadAndVerifyData(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RecognitionResultJson_GivesItsCandidates()
        {
            // Each entry of word is one UTF-16 code unit, so 25105, 20320 and 22909 cast to char
            // give the three characters compared below. taskType 0 is expected to read back as
            // RecogTaskType.WORD.
            string json = "{\"counter\":1,\"RecogResults\":[{\"taskType\":0,\"counter\":3,\"word\":[25105,20320,22909],"
                + "\"AI\":[7,8,9],\"type\":[0,0,0],\"recogStrokes\":\"\"}]}";
            RecogResultStructEx result = JSONHelper.DeserializeFromJson<RecogResultStructEx>(json);
            Assert.Equal(1, result.counter);
            Assert.Equal((int)RecogTaskType.WORD, result.RecogResults[0].taskType);
            Assert.Equal("我你好", new string(Array.ConvertAll(result.RecogResults[0].word, w => (char)w)));
            Assert.Equal(new short[] { 7, 8, 9 }, result.RecogResults[0].AI);

            // Empty JSON text is expected to give null rather than an empty result.
            Assert.Null(JSONHelper.DeserializeFromJson<RecogResultStructEx>(""));
        }

        [Fact]
        public void ResultInk_StrokesWithAPenUpAfterEach()
        {
            // recogStrokes is a JSON string of its own. pts lists iCount x,y pairs flat, so
            // "10,20,30,40" with iCount 2 is the points (10,20) and (30,40).
            WordRecogResult result = new WordRecogResult
            {
                recogStrokes = "{\"iCount\":2,\"strokes\":[{\"iCount\":2,\"pts\":\"10,20,30,40\"},{\"iCount\":1,\"pts\":\"5,6\"}]}"
            };
            PTTYPE[] ink = result.GetPTTYPEArray();
            // A pen-up point (PP_PENUP_X, 0) follows each stroke's points. Strokes of 2 and 1
            // points therefore give five points, flattened here to ten numbers.
            Assert.Equal(new[] { 10, 20, 30, 40, PPCommon.PP_PENUP_X, 0, 5, 6, PPCommon.PP_PENUP_X, 0 },
                Array.ConvertAll(ink, p => new[] { (int)p.x, (int)p.y }).SelectMany(p => p).ToArray());

            // A result whose recogStrokes was never set gives an empty array.
            Assert.Empty(new WordRecogResult().GetPTTYPEArray());
        }

        [Fact]
        public void UIStrings_ShippedTablesHoldEveryCHTKey_IdForALanguageWithoutTable()
        {
            PPMLang lang = new PPMLang();
            Assert.Equal("這將關閉智慧書寫板輸入工具。\n確定要關閉嗎？", lang.GetStringByLang(PPMLang.Lang.zhTW, PPMLang.StrID.IDS_CLOSE_CONFIRM));
            Assert.Equal("關閉自動更新", lang.GetStringByLang(PPMLang.Lang.zhTW, "IDS_DISABLE_AUTO_UPDATE"));
            // Korean has no table, so the lookup falls back to the ID's own name.
            Assert.Equal("IDS_CLOSE_CONFIRM", lang.GetStringByLang(PPMLang.Lang.ko, PPMLang.StrID.IDS_CLOSE_CONFIRM));

            string[] keys = System.Xml.Linq.XDocument.Load(Path.Combine(Util.ApPath, "Lang", "PPJR8LANG_CHT.xml"))
                .Root.Elements("String").Select(s => (string)s.Attribute("ID")).ToArray();
            foreach (PPMLang.Lang other in new[] { PPMLang.Lang.zhCN, PPMLang.Lang.en, PPMLang.Lang.ja })
            {
                // A lookup that returns its own key has no entry. Each such key is listed with its
                // language, so a failure names what is missing for zhCN, en or ja.
                Assert.Empty(keys.Where(key => lang.GetStringByLang(other, key) == key).Select(key => other + " " + key));
            }
        }

        [Fact]
        public void DeviceProfile_SidRangeUpToFFFF_EndsAtItsLastValue()
        {
            VersionFile ver = new VersionFile();
            // The range 65533~65535 includes both ends and ends at the largest ushort value.
            ver.Init("<profile><rule><product_id>P</product_id><sid_set>65533~65535</sid_set></rule></profile>");
            // The read runs on a task and is waited on for at most 5000 ms, so a read that never
            // returns fails the test instead of hanging it.
            System.Threading.Tasks.Task<System.Collections.Generic.List<ushort>> read = System.Threading.Tasks.Task.Run(() => ver.allRuleNoteSidSet());
            Assert.True(read.Wait(5000));
            Assert.Equal(new ushort[] { 65533, 65534, 65535 }, read.Result);
        }

        [Fact]
        public void Symbols_CurrencySignsKeepTheirShape_SymbolPairsByPosition()
        {
            // Half-width '#' becomes full-width '＃', while '÷', '¥' and '£' come back unchanged.
            // The reverse call turns '～' into '~'.
            Assert.Equal('＃', SymbolData.ToFullShape('#'));
            Assert.Equal('÷', SymbolData.ToFullShape('÷'));
            Assert.Equal('¥', SymbolData.ToFullShape('¥'));
            Assert.Equal('£', SymbolData.ToFullShape('£'));
            Assert.Equal('~', SymbolData.ToHalfShape('～'));
        }

        [Fact]
        public void FlyPoint_BackToTheStrokeStart_TheNewPointIsDropped()
        {
            // Pen-down at the origin starts the stroke. The moves in steps of 5 along x up to 200
            // are all kept, shown by false.
            FlyPointRemover.CallOnPenDown(new System.Drawing.Point(0, 0));
            for (int x = 5; x <= 200; x += 5)
            {
                Assert.False(FlyPointRemover.CallOnPenMove(new System.Drawing.Point(x, 0)));
            }
            // A jump straight back to the stroke's start is reported as a point to drop (true).
            // The next point, at 205, is kept again.
            Assert.True(FlyPointRemover.CallOnPenMove(new System.Drawing.Point(0, 0)));
            Assert.False(FlyPointRemover.CallOnPenMove(new System.Drawing.Point(205, 0)));
            FlyPointRemover.CallOnPenUp(new System.Drawing.Point(205, 0));
        }

        [Fact]
        public void CopyProperties_GetOnlyPropertyIsSkipped()
        {
            PadSize from = new PadSize { Width = 3 };
            PadSize to = new PadSize();
            // Area has only a getter. The copy is expected to skip it without throwing and still
            // copy Width.
            ObjectCopier.CopyProperties<PadSize>(from, to);
            Assert.Equal(3, to.Width);
        }

        public class PadSize
        {
            public int Width { get; set; }
            public int Area { get { return Width * Width; } }
        }

        [Fact]
        public void BridgeMessages_EventLineParses_ActionLineSerializesAsSent()
        {
            PipeMessage message;
            // An event line parses with Event set and Action null, and Data keeps its fields as a
            // JSON object.
            Assert.True(PipeMessage.TryParse("{\"Event\":\"Connected\",\"Data\":{\"PenId\":\"P-01\"}}", out message));
            Assert.Equal("Connected", message.Event);
            Assert.Null(message.Action);
            Assert.Equal("P-01", (string)message.Data["PenId"]);
            // Both malformed JSON and the JSON literal null make TryParse return false.
            Assert.False(PipeMessage.TryParse("{not json", out message));
            Assert.False(PipeMessage.TryParse("null", out message));

            // An action serializes with Action first and then Data as given. Without data, the
            // Data key is left out.
            Assert.Equal("{\"Action\":\"SetLanguage\",\"Data\":{\"Language\":\"en\"}}",
                JsonConvert.SerializeObject(PipeMessage.CreateAction("SetLanguage", new { Language = "en" })));
            Assert.Equal("{\"Action\":\"GetDeviceInfo\"}", JsonConvert.SerializeObject(PipeMessage.CreateAction("GetDeviceInfo")));
        }
    }
}
