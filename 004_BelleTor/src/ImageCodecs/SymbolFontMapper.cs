/*
 * Turns a run of single-byte character codes into a .NET string by looking each byte up in one of
 * three fixed byte-to-code tables. The constructor picks the table from the font name it is given
 * and fills the charMap field once. ConvertBytes then only reads that table, so one instance can
 * convert any number of byte arrays with the same mapping. Each input byte yields either one
 * output char or nothing, because bytes without an entry are dropped rather than replaced. The
 * tables are built with Hashtable.Add, so every key in a table must be unique or construction
 * throws.
 */
using System.Text;
using System.Collections;

namespace ImageCodecs
{
    /// <summary>
    /// Holds one mapping, chosen at construction and never switched afterwards, so a different font
    /// name needs a new instance.
    /// </summary>
    class SymbolFontMapper
    {
        /// <summary>
        /// Keys and values are boxed int values, so lookups must use int keys: a boxed byte never
        /// equals a boxed int in a Hashtable. The field is null until one of the Init methods runs,
        /// which the constructor always does.
        /// </summary>
        Hashtable charMap;

        /// <summary>
        /// Chooses exactly one table. Only the exact, case-sensitive name "Symbol" gets
        /// InitSymbolFont, a name starting with "Wing" or "Web" gets InitWingdingsFont, and every
        /// other name gets InitOtherFont. A name such as "symbol" or "Symbol,Bold" does not equal
        /// "Symbol" and falls through to the later tests.
        /// </summary>
        internal SymbolFontMapper(string fontName) {
            // fontName must not be null: the == test is false for null, and the StartsWith call
            // that follows would then throw NullReferenceException. StartsWith(string) compares
            // using the current culture.
            if (fontName == "Symbol") InitSymbolFont();
            else if (fontName.StartsWith("Wing") || fontName.StartsWith("Web")) InitWingdingsFont();
            else InitOtherFont();
        }

        /// <summary>
        /// Does one table test per byte, in input order. With the Symbol table, bytes {65, 0, 34}
        /// give 913, then nothing (0 has no entry), then 8704, so the result is a two-char string:
        /// char 913 followed by char 8704. The result is never longer than the input. An empty
        /// array returns an empty string, and a null array throws at val.Length.
        /// </summary>
        internal string ConvertBytes(byte[] val) {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < val.Length; i++) {
                // The (int) cast is required because the keys were added as int. ContainsKey with
                // an unconverted byte would box a Byte that never matches, and every byte would be
                // dropped.
                if (this.charMap.ContainsKey((int)val[i])) {
                    // The stored object must be unboxed as int, the type it was stored as; casting
                    // it straight to char would throw InvalidCastException.
                    int u = (int)this.charMap[(int)val[i]];
                    sb.Append((char)u);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Builds the Symbol table with keys 32 to 126, 160 to 229, 230 to 232 (added last) and 233
        /// to 251. Bytes 0 to 31, 127 to 159 and 252 to 255 have no entry and vanish in
        /// ConvertBytes. Keys 48 to 63 map to themselves and pass through unchanged. Keys 65 to 90
        /// and 97 to 122 map to other values, for example 65 to 913.
        /// </summary>
        void InitSymbolFont() {
            // A fresh table replaces any earlier one. The Init methods are called only from the
            // constructor, so each instance ends up with exactly one table.
            this.charMap = new Hashtable();
            this.charMap.Add(32, 32);
            this.charMap.Add(33, 33);
            // Even inside 32 to 126 the value is not always the key (here 34 gives 8704), so
            // output chars cannot be assumed equal to the input bytes.
            this.charMap.Add(34, 8704);
            this.charMap.Add(35, 35);
            this.charMap.Add(36, 8707);
            this.charMap.Add(37, 37);
            this.charMap.Add(38, 38);
            this.charMap.Add(39, 8717);
            this.charMap.Add(40, 40);
            this.charMap.Add(41, 41);
            this.charMap.Add(42, 8727);
            this.charMap.Add(43, 43);
            this.charMap.Add(44, 44);
            this.charMap.Add(45, 8722);
            this.charMap.Add(46, 46);
            this.charMap.Add(47, 47);
            this.charMap.Add(48, 48);
            this.charMap.Add(49, 49);
            this.charMap.Add(50, 50);
            this.charMap.Add(51, 51);
            this.charMap.Add(52, 52);
            this.charMap.Add(53, 53);
            this.charMap.Add(54, 54);
            this.charMap.Add(55, 55);
            this.charMap.Add(56, 56);
            this.charMap.Add(57, 57);
            this.charMap.Add(58, 58);
            this.charMap.Add(59, 59);
            this.charMap.Add(60, 60);
            this.charMap.Add(61, 61);
            this.charMap.Add(62, 62);
            this.charMap.Add(63, 63);
            this.charMap.Add(64, 8773);
            this.charMap.Add(65, 913);
            this.charMap.Add(66, 914);
            this.charMap.Add(67, 935);
            this.charMap.Add(68, 916);
            this.charMap.Add(69, 917);
            this.charMap.Add(70, 934);
            this.charMap.Add(71, 915);
            this.charMap.Add(72, 919);
            this.charMap.Add(73, 921);
            this.charMap.Add(74, 977);
            this.charMap.Add(75, 922);
            this.charMap.Add(76, 923);
            this.charMap.Add(77, 924);
            this.charMap.Add(78, 925);
            this.charMap.Add(79, 927);
            this.charMap.Add(80, 928);
            this.charMap.Add(81, 920);
            this.charMap.Add(82, 929);
            this.charMap.Add(83, 931);
            this.charMap.Add(84, 932);
            this.charMap.Add(85, 933);
            this.charMap.Add(86, 962);
            this.charMap.Add(87, 937);
            this.charMap.Add(88, 926);
            this.charMap.Add(89, 936);
            this.charMap.Add(90, 918);
            this.charMap.Add(91, 91);
            this.charMap.Add(92, 8756);
            this.charMap.Add(93, 93);
            this.charMap.Add(94, 8869);
            this.charMap.Add(95, 95);
            this.charMap.Add(96, 63717);
            this.charMap.Add(97, 945);
            this.charMap.Add(98, 946);
            this.charMap.Add(99, 967);
            this.charMap.Add(100, 948);
            this.charMap.Add(101, 949);
            this.charMap.Add(102, 966);
            this.charMap.Add(103, 947);
            this.charMap.Add(104, 951);
            this.charMap.Add(105, 953);
            this.charMap.Add(106, 981);
            this.charMap.Add(107, 954);
            this.charMap.Add(108, 955);
            this.charMap.Add(109, 956);
            this.charMap.Add(110, 957);
            this.charMap.Add(111, 959);
            this.charMap.Add(112, 960);
            this.charMap.Add(113, 952);
            this.charMap.Add(114, 961);
            this.charMap.Add(115, 963);
            this.charMap.Add(116, 964);
            this.charMap.Add(117, 965);
            this.charMap.Add(118, 982);
            this.charMap.Add(119, 969);
            this.charMap.Add(120, 958);
            this.charMap.Add(121, 968);
            this.charMap.Add(122, 950);
            this.charMap.Add(123, 123);
            this.charMap.Add(124, 124);
            this.charMap.Add(125, 125);
            this.charMap.Add(126, 8764);
            // From 160 the keys run without gaps up to 229, and nothing between 127 and 159 is
            // mapped.
            this.charMap.Add(160, 8364);
            this.charMap.Add(161, 978);
            this.charMap.Add(162, 8242);
            this.charMap.Add(163, 8804);
            this.charMap.Add(164, 8260);
            this.charMap.Add(165, 8734);
            this.charMap.Add(166, 402);
            this.charMap.Add(167, 9827);
            this.charMap.Add(168, 9830);
            this.charMap.Add(169, 9829);
            this.charMap.Add(170, 9824);
            this.charMap.Add(171, 8596);
            this.charMap.Add(172, 8592);
            this.charMap.Add(173, 8593);
            this.charMap.Add(174, 8594);
            this.charMap.Add(175, 8595);
            this.charMap.Add(176, 176);
            this.charMap.Add(177, 177);
            this.charMap.Add(178, 8243);
            this.charMap.Add(179, 8805);
            this.charMap.Add(180, 215);
            this.charMap.Add(181, 8733);
            this.charMap.Add(182, 8706);
            this.charMap.Add(183, 8226);
            this.charMap.Add(184, 247);
            this.charMap.Add(185, 8800);
            this.charMap.Add(186, 8801);
            this.charMap.Add(187, 8776);
            this.charMap.Add(188, 8230);
            this.charMap.Add(189, 63718);
            this.charMap.Add(190, 63719);
            this.charMap.Add(191, 8629);
            this.charMap.Add(192, 8501);
            this.charMap.Add(193, 8465);
            this.charMap.Add(194, 8476);
            this.charMap.Add(195, 8472);
            this.charMap.Add(196, 8855);
            this.charMap.Add(197, 8853);
            this.charMap.Add(198, 8709);
            this.charMap.Add(199, 8745);
            this.charMap.Add(200, 8746);
            this.charMap.Add(201, 8835);
            this.charMap.Add(202, 8839);
            this.charMap.Add(203, 8836);
            this.charMap.Add(204, 8834);
            this.charMap.Add(205, 8838);
            this.charMap.Add(206, 8712);
            this.charMap.Add(207, 8713);
            this.charMap.Add(208, 8736);
            this.charMap.Add(209, 8711);
            this.charMap.Add(210, 174);
            this.charMap.Add(211, 169);
            this.charMap.Add(212, 8482);
            this.charMap.Add(213, 8719);
            this.charMap.Add(214, 8730);
            this.charMap.Add(215, 8901);
            this.charMap.Add(216, 172);
            this.charMap.Add(217, 8743);
            this.charMap.Add(218, 8744);
            this.charMap.Add(219, 8660);
            this.charMap.Add(220, 8656);
            this.charMap.Add(221, 8657);
            this.charMap.Add(222, 8658);
            this.charMap.Add(223, 8659);
            this.charMap.Add(224, 8900);
            this.charMap.Add(225, 12296);
            // 226, 227 and 228 repeat the values of 210, 211 and 212, and 250 repeats the value of
            // 234. Two different bytes can therefore give the same char, and the output cannot be
            // mapped back to unique bytes.
            this.charMap.Add(226, 174);
            this.charMap.Add(227, 169);
            this.charMap.Add(228, 8482);
            this.charMap.Add(229, 8721);
            this.charMap.Add(233, 9484);
            this.charMap.Add(234, 9474);
            this.charMap.Add(235, 9492);
            this.charMap.Add(236, 63723);
            this.charMap.Add(237, 63724);
            this.charMap.Add(238, 63725);
            this.charMap.Add(239, 63732);
            this.charMap.Add(240, 63743);
            this.charMap.Add(241, 12297);
            this.charMap.Add(242, 8747);
            this.charMap.Add(243, 8992);
            this.charMap.Add(244, 72048);
            this.charMap.Add(245, 8993);
            this.charMap.Add(246, 63641);
            this.charMap.Add(247, 63642);
            this.charMap.Add(248, 63643);
            this.charMap.Add(249, 9488);
            this.charMap.Add(250, 9474);
            this.charMap.Add(251, 9496);
            // 230 to 232 are added after 251. The order of Add calls does not affect lookups, but
            // adding any key a second time in this method would make Hashtable.Add throw
            // ArgumentException and fail the constructor.
            this.charMap.Add(230, 40);
            this.charMap.Add(231, 124);
            this.charMap.Add(232, 41);
        }
        /// <summary>
        /// Fallback table for names that are not "Symbol" and do not start with "Wing" or "Web".
        /// Most entries follow fixed offsets: keys 33 to 126 map to key plus 9952 (33 to 9985, 126
        /// to 10078), and keys 161 to 254 map to key plus 9920 (161 to 10081, 254 to 10174). The
        /// entries added first break that pattern, and their keys are left out of the later runs,
        /// so no key repeats. Bytes 0 to 32, 127 to 160, 213 to 215, 240 and 255 have no entry.
        /// </summary>
        void InitOtherFont() {
            this.charMap = new Hashtable();
            // Ten keys, 172 to 181, map to the ten consecutive values 9312 to 9321, so here the
            // value is key plus 9140.
            this.charMap.Add(172, 9312);
            this.charMap.Add(173, 9313);
            this.charMap.Add(174, 9314);
            this.charMap.Add(175, 9315);
            this.charMap.Add(176, 9316);
            this.charMap.Add(177, 9317);
            this.charMap.Add(178, 9318);
            this.charMap.Add(179, 9319);
            this.charMap.Add(180, 9320);
            this.charMap.Add(181, 9321);
            // 110, 115, 116, 117, 108 and 119 also break the key plus 9952 rule, so the later run
            // skips them (107 then 109, 109 then 111, 114 then 118, 118 then 120).
            this.charMap.Add(110, 9632);
            this.charMap.Add(115, 9650);
            this.charMap.Add(116, 9660);
            this.charMap.Add(117, 9670);
            this.charMap.Add(108, 9679);
            this.charMap.Add(119, 9687);
            // 72 maps to 9733, so the run further down jumps from 71 straight to 73.
            this.charMap.Add(72, 9733);
            this.charMap.Add(37, 9742);
            this.charMap.Add(42, 9755);
            this.charMap.Add(43, 9758);
            this.charMap.Add(171, 9824);
            this.charMap.Add(168, 9827);
            this.charMap.Add(170, 9829);
            this.charMap.Add(169, 9830);
            this.charMap.Add(33, 9985);
            this.charMap.Add(34, 9986);
            this.charMap.Add(35, 9987);
            this.charMap.Add(36, 9988);
            this.charMap.Add(38, 9990);
            this.charMap.Add(39, 9991);
            this.charMap.Add(40, 9992);
            this.charMap.Add(41, 9993);
            this.charMap.Add(44, 9996);
            this.charMap.Add(45, 9997);
            this.charMap.Add(46, 9998);
            this.charMap.Add(47, 9999);
            this.charMap.Add(48, 10000);
            this.charMap.Add(49, 10001);
            this.charMap.Add(50, 10002);
            this.charMap.Add(51, 10003);
            this.charMap.Add(52, 10004);
            this.charMap.Add(53, 10005);
            this.charMap.Add(54, 10006);
            this.charMap.Add(55, 10007);
            this.charMap.Add(56, 10008);
            this.charMap.Add(57, 10009);
            this.charMap.Add(58, 10010);
            this.charMap.Add(59, 10011);
            this.charMap.Add(60, 10012);
            this.charMap.Add(61, 10013);
            this.charMap.Add(62, 10014);
            this.charMap.Add(63, 10015);
            this.charMap.Add(64, 10016);
            this.charMap.Add(65, 10017);
            this.charMap.Add(66, 10018);
            this.charMap.Add(67, 10019);
            this.charMap.Add(68, 10020);
            this.charMap.Add(69, 10021);
            this.charMap.Add(70, 10022);
            this.charMap.Add(71, 10023);
            this.charMap.Add(73, 10025);
            this.charMap.Add(74, 10026);
            this.charMap.Add(75, 10027);
            this.charMap.Add(76, 10028);
            this.charMap.Add(77, 10029);
            this.charMap.Add(78, 10030);
            this.charMap.Add(79, 10031);
            this.charMap.Add(80, 10032);
            this.charMap.Add(81, 10033);
            this.charMap.Add(82, 10034);
            this.charMap.Add(83, 10035);
            this.charMap.Add(84, 10036);
            this.charMap.Add(85, 10037);
            this.charMap.Add(86, 10038);
            this.charMap.Add(87, 10039);
            this.charMap.Add(88, 10040);
            this.charMap.Add(89, 10041);
            this.charMap.Add(90, 10042);
            this.charMap.Add(91, 10043);
            this.charMap.Add(92, 10044);
            this.charMap.Add(93, 10045);
            this.charMap.Add(94, 10046);
            this.charMap.Add(95, 10047);
            this.charMap.Add(96, 10048);
            this.charMap.Add(97, 10049);
            this.charMap.Add(98, 10050);
            this.charMap.Add(99, 10051);
            this.charMap.Add(100, 10052);
            this.charMap.Add(101, 10053);
            this.charMap.Add(102, 10054);
            this.charMap.Add(103, 10055);
            this.charMap.Add(104, 10056);
            this.charMap.Add(105, 10057);
            this.charMap.Add(106, 10058);
            this.charMap.Add(107, 10059);
            this.charMap.Add(109, 10061);
            this.charMap.Add(111, 10063);
            this.charMap.Add(112, 10064);
            this.charMap.Add(113, 10065);
            this.charMap.Add(114, 10066);
            this.charMap.Add(118, 10070);
            this.charMap.Add(120, 10072);
            this.charMap.Add(121, 10073);
            this.charMap.Add(122, 10074);
            this.charMap.Add(123, 10075);
            this.charMap.Add(124, 10076);
            this.charMap.Add(125, 10077);
            this.charMap.Add(126, 10078);
            // From here keys 161 to 254 follow key plus 9920. The exceptions are 168 to 181, which
            // were added above, and the gaps 213 to 215 and 240.
            this.charMap.Add(161, 10081);
            this.charMap.Add(162, 10082);
            this.charMap.Add(163, 10083);
            this.charMap.Add(164, 10084);
            this.charMap.Add(165, 10085);
            this.charMap.Add(166, 10086);
            this.charMap.Add(167, 10087);
            this.charMap.Add(182, 10102);
            this.charMap.Add(183, 10103);
            this.charMap.Add(184, 10104);
            this.charMap.Add(185, 10105);
            this.charMap.Add(186, 10106);
            this.charMap.Add(187, 10107);
            this.charMap.Add(188, 10108);
            this.charMap.Add(189, 10109);
            this.charMap.Add(190, 10110);
            this.charMap.Add(191, 10111);
            this.charMap.Add(192, 10112);
            this.charMap.Add(193, 10113);
            this.charMap.Add(194, 10114);
            this.charMap.Add(195, 10115);
            this.charMap.Add(196, 10116);
            this.charMap.Add(197, 10117);
            this.charMap.Add(198, 10118);
            this.charMap.Add(199, 10119);
            this.charMap.Add(200, 10120);
            this.charMap.Add(201, 10121);
            this.charMap.Add(202, 10122);
            this.charMap.Add(203, 10123);
            this.charMap.Add(204, 10124);
            this.charMap.Add(205, 10125);
            this.charMap.Add(206, 10126);
            this.charMap.Add(207, 10127);
            this.charMap.Add(208, 10128);
            this.charMap.Add(209, 10129);
            this.charMap.Add(210, 10130);
            this.charMap.Add(211, 10131);
            this.charMap.Add(212, 10132);
            this.charMap.Add(216, 10136);
            this.charMap.Add(217, 10137);
            this.charMap.Add(218, 10138);
            this.charMap.Add(219, 10139);
            this.charMap.Add(220, 10140);
            this.charMap.Add(221, 10141);
            this.charMap.Add(222, 10142);
            this.charMap.Add(223, 10143);
            this.charMap.Add(224, 10144);
            this.charMap.Add(225, 10145);
            this.charMap.Add(226, 10146);
            this.charMap.Add(227, 10147);
            this.charMap.Add(228, 10148);
            this.charMap.Add(229, 10149);
            this.charMap.Add(230, 10150);
            this.charMap.Add(231, 10151);
            this.charMap.Add(232, 10152);
            this.charMap.Add(233, 10153);
            this.charMap.Add(234, 10154);
            this.charMap.Add(235, 10155);
            this.charMap.Add(236, 10156);
            this.charMap.Add(237, 10157);
            this.charMap.Add(238, 10158);
            this.charMap.Add(239, 10159);
            this.charMap.Add(241, 10161);
            this.charMap.Add(242, 10162);
            this.charMap.Add(243, 10163);
            this.charMap.Add(244, 10164);
            this.charMap.Add(245, 10165);
            this.charMap.Add(246, 10166);
            this.charMap.Add(247, 10167);
            this.charMap.Add(248, 10168);
            this.charMap.Add(249, 10169);
            this.charMap.Add(250, 10170);
            this.charMap.Add(251, 10171);
            this.charMap.Add(252, 10172);
            this.charMap.Add(253, 10173);
            this.charMap.Add(254, 10174);
        }
        /// <summary>
        /// Table for names starting with "Wing" or "Web". It uses mostly the same target values as
        /// InitOtherFont but from different keys: 1 maps to 9985 here, while 33 does in
        /// InitOtherFont. The same byte array therefore converts to different text depending on the
        /// font name. Some runs follow fixed offsets: keys 29 to 70 except 35 map to key plus 9989,
        /// 120 to 129 map to 9312 to 9321, and 130 to 160 map to key plus 9972. Keys are added out
        /// of numeric order, which does not matter for lookups. Bytes 0, 80, 113 to 116 and 207 to
        /// 255 have no entry.
        /// </summary>
        void InitWingdingsFont() {
            this.charMap = new Hashtable();
            // Keys start at 1 here, while the other two tables start at 32 and 33, so bytes below
            // 32 produce output only for these names.
            this.charMap.Add(1, 9985);
            this.charMap.Add(2, 9986);
            this.charMap.Add(202, 9987);
            this.charMap.Add(3, 9988);
            this.charMap.Add(4, 9742);
            this.charMap.Add(5, 9990);
            this.charMap.Add(119, 9991);
            this.charMap.Add(118, 9992);
            this.charMap.Add(117, 9993);
            this.charMap.Add(11, 9755);
            this.charMap.Add(12, 9758);
            this.charMap.Add(13, 9996);
            this.charMap.Add(14, 9997);
            this.charMap.Add(15, 9998);
            this.charMap.Add(16, 9999);
            this.charMap.Add(105, 10000);
            this.charMap.Add(17, 10001);
            this.charMap.Add(18, 10002);
            this.charMap.Add(19, 10003);
            this.charMap.Add(20, 10004);
            this.charMap.Add(21, 10005);
            this.charMap.Add(22, 10006);
            this.charMap.Add(23, 10007);
            this.charMap.Add(24, 10008);
            this.charMap.Add(25, 10009);
            this.charMap.Add(26, 10010);
            this.charMap.Add(27, 10011);
            this.charMap.Add(28, 10012);
            this.charMap.Add(6, 10013);
            this.charMap.Add(7, 10014);
            this.charMap.Add(8, 10015);
            this.charMap.Add(9, 10016);
            this.charMap.Add(10, 10017);
            this.charMap.Add(29, 10018);
            this.charMap.Add(30, 10019);
            this.charMap.Add(31, 10020);
            this.charMap.Add(32, 10021);
            this.charMap.Add(33, 10022);
            this.charMap.Add(34, 10023);
            this.charMap.Add(35, 9733);
            this.charMap.Add(36, 10025);
            this.charMap.Add(37, 10026);
            this.charMap.Add(38, 10027);
            this.charMap.Add(39, 10028);
            this.charMap.Add(40, 10029);
            this.charMap.Add(41, 10030);
            this.charMap.Add(42, 10031);
            this.charMap.Add(43, 10032);
            this.charMap.Add(44, 10033);
            this.charMap.Add(45, 10034);
            this.charMap.Add(46, 10035);
            this.charMap.Add(47, 10036);
            this.charMap.Add(48, 10037);
            this.charMap.Add(49, 10038);
            this.charMap.Add(50, 10039);
            this.charMap.Add(51, 10040);
            this.charMap.Add(52, 10041);
            this.charMap.Add(53, 10042);
            this.charMap.Add(54, 10043);
            this.charMap.Add(55, 10044);
            this.charMap.Add(56, 10045);
            this.charMap.Add(57, 10046);
            this.charMap.Add(58, 10047);
            this.charMap.Add(59, 10048);
            this.charMap.Add(60, 10049);
            this.charMap.Add(61, 10050);
            this.charMap.Add(62, 10051);
            this.charMap.Add(63, 10052);
            this.charMap.Add(64, 10053);
            this.charMap.Add(65, 10054);
            this.charMap.Add(66, 10055);
            this.charMap.Add(67, 10056);
            this.charMap.Add(68, 10057);
            this.charMap.Add(69, 10058);
            this.charMap.Add(70, 10059);
            this.charMap.Add(71, 9679);
            this.charMap.Add(72, 10061);
            this.charMap.Add(73, 9632);
            this.charMap.Add(74, 10063);
            this.charMap.Add(203, 10064);
            this.charMap.Add(75, 10065);
            this.charMap.Add(204, 10066);
            this.charMap.Add(76, 9650);
            this.charMap.Add(77, 9660);
            this.charMap.Add(78, 9670);
            this.charMap.Add(79, 10070);
            this.charMap.Add(81, 9687);
            this.charMap.Add(82, 10072);
            this.charMap.Add(83, 10073);
            this.charMap.Add(84, 10074);
            this.charMap.Add(97, 10075);
            this.charMap.Add(98, 10076);
            this.charMap.Add(99, 10077);
            this.charMap.Add(100, 10078);
            // Keys 85 to 96, together with 205 and 206, map to 63703 to 63716 in an order that
            // does not follow the keys, for example 89 to 63703 and 85 to 63710.
            this.charMap.Add(89, 63703);
            this.charMap.Add(90, 63704);
            this.charMap.Add(93, 63705);
            this.charMap.Add(94, 63706);
            this.charMap.Add(91, 63707);
            this.charMap.Add(92, 63708);
            this.charMap.Add(205, 63709);
            this.charMap.Add(85, 63710);
            this.charMap.Add(206, 63711);
            this.charMap.Add(86, 63712);
            this.charMap.Add(87, 63713);
            this.charMap.Add(88, 63714);
            this.charMap.Add(95, 63715);
            this.charMap.Add(96, 63716);
            this.charMap.Add(101, 10081);
            this.charMap.Add(102, 10082);
            this.charMap.Add(103, 10083);
            this.charMap.Add(104, 10084);
            this.charMap.Add(106, 10085);
            this.charMap.Add(107, 10086);
            this.charMap.Add(108, 10087);
            this.charMap.Add(112, 9827);
            this.charMap.Add(111, 9830);
            this.charMap.Add(110, 9829);
            this.charMap.Add(109, 9824);
            this.charMap.Add(120, 9312);
            this.charMap.Add(121, 9313);
            this.charMap.Add(122, 9314);
            this.charMap.Add(123, 9315);
            this.charMap.Add(124, 9316);
            this.charMap.Add(125, 9317);
            this.charMap.Add(126, 9318);
            this.charMap.Add(127, 9319);
            this.charMap.Add(128, 9320);
            this.charMap.Add(129, 9321);
            this.charMap.Add(130, 10102);
            this.charMap.Add(131, 10103);
            this.charMap.Add(132, 10104);
            this.charMap.Add(133, 10105);
            this.charMap.Add(134, 10106);
            this.charMap.Add(135, 10107);
            this.charMap.Add(136, 10108);
            this.charMap.Add(137, 10109);
            this.charMap.Add(138, 10110);
            this.charMap.Add(139, 10111);
            this.charMap.Add(140, 10112);
            this.charMap.Add(141, 10113);
            this.charMap.Add(142, 10114);
            this.charMap.Add(143, 10115);
            this.charMap.Add(144, 10116);
            this.charMap.Add(145, 10117);
            this.charMap.Add(146, 10118);
            this.charMap.Add(147, 10119);
            this.charMap.Add(148, 10120);
            this.charMap.Add(149, 10121);
            this.charMap.Add(150, 10122);
            this.charMap.Add(151, 10123);
            this.charMap.Add(152, 10124);
            this.charMap.Add(153, 10125);
            this.charMap.Add(154, 10126);
            this.charMap.Add(155, 10127);
            this.charMap.Add(156, 10128);
            this.charMap.Add(157, 10129);
            this.charMap.Add(158, 10130);
            this.charMap.Add(159, 10131);
            this.charMap.Add(160, 10132);
            // 161 to 164 are not a run: 161, 163 and 164 map to 8594, 8596 and 8597, while 162
            // maps to 10147 further down.
            this.charMap.Add(161, 8594);
            this.charMap.Add(163, 8596);
            this.charMap.Add(164, 8597);
            this.charMap.Add(196, 10136);
            this.charMap.Add(165, 10137);
            this.charMap.Add(192, 10138);
            this.charMap.Add(166, 10139);
            this.charMap.Add(167, 10140);
            this.charMap.Add(168, 10141);
            this.charMap.Add(169, 10142);
            this.charMap.Add(170, 10143);
            this.charMap.Add(171, 10144);
            this.charMap.Add(172, 10145);
            this.charMap.Add(173, 10146);
            this.charMap.Add(162, 10147);
            this.charMap.Add(174, 10148);
            this.charMap.Add(175, 10149);
            this.charMap.Add(176, 10150);
            this.charMap.Add(177, 10151);
            this.charMap.Add(178, 10152);
            this.charMap.Add(179, 10153);
            this.charMap.Add(193, 10154);
            this.charMap.Add(180, 10155);
            this.charMap.Add(199, 10156);
            this.charMap.Add(181, 10157);
            this.charMap.Add(200, 10158);
            this.charMap.Add(182, 10159);
            this.charMap.Add(201, 10161);
            this.charMap.Add(183, 10162);
            this.charMap.Add(184, 10163);
            this.charMap.Add(197, 10164);
            this.charMap.Add(185, 10165);
            this.charMap.Add(194, 10166);
            this.charMap.Add(198, 10167);
            this.charMap.Add(186, 10168);
            this.charMap.Add(195, 10169);
            this.charMap.Add(187, 10170);
            this.charMap.Add(188, 10171);
            this.charMap.Add(189, 10172);
            this.charMap.Add(190, 10173);
            this.charMap.Add(191, 10174);
        }
    }
}
