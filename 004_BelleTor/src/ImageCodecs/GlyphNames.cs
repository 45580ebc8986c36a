/*
 * Maps glyph names to Unicode code points through a table built lazily from one space-separated
 * string of alternating name and hexadecimal value tokens. The first TryGetValue call splits that
 * string, parses each value in base 16 and stores the finished dictionary in a static field. Every
 * later call is a plain dictionary lookup. Lookups use the dictionary's default string comparer,
 * so they are exact and case-sensitive: "AE" and "ae" are separate entries with different values.
 * A name missing from the table gives false and a value of 0.
 */
using System.Collections.Generic;

namespace ImageCodecs
{
	/// <summary>
	/// Unicode values of the glyph names that the standard fonts use (from the Adobe Glyph List),
	/// for Differences arrays and ToUnicode entries that name glyphs. One-letter names such as
	/// "A" and names of the form uniXXXX or uXXXX[XX] are read by HexStringDecoder itself.
	/// </summary>
	internal static class GlyphNames
	{
		/// <summary>
		/// Stays null until the first lookup and is then shared by all callers. It is assigned only
		/// after the local dictionary is fully filled, so the field never refers to a partly built
		/// table. Concurrent first calls may each build their own table, and the last assignment
		/// wins.
		/// </summary>
		private static Dictionary<string, int> table;

		/// <summary>
		/// Tokens alternate name then value, and each value is hexadecimal without a prefix: "Euro
		/// 20AC" maps Euro to 0x20AC, which is 8364. A name must not contain a space, or every
		/// later pair shifts out of step. A value that is not valid hex throws FormatException on
		/// the first lookup, not at startup. The trailing space is harmless because the split drops
		/// empty entries.
		/// </summary>
		private const string Data =
			"AE C6 AEacute 1FC Aacute C1 Abreve 102 Acircumflex C2 Adieresis C4 Agrave C0 Alpha 391 " +
			"Alphatonos 386 Amacron 100 Aogonek 104 Aring C5 Aringacute 1FA Atilde C3 Beta 392 Cacute 106 " +
			"Ccaron 10C Ccedilla C7 Ccircumflex 108 Cdotaccent 10A Chi 3A7 Dcaron 10E Dcroat 110 Delta 2206 " +
			"Eacute C9 Ebreve 114 Ecaron 11A Ecircumflex CA Edieresis CB Edotaccent 116 Egrave C8 " +
			"Emacron 112 Eng 14A Eogonek 118 Epsilon 395 Epsilontonos 388 Eta 397 Etatonos 389 Eth D0 " +
			"Euro 20AC Gamma 393 Gbreve 11E Gcircumflex 11C Gcommaaccent 122 Gdotaccent 120 H18533 25CF " +
			"H18543 25AA H18551 25AB Hbar 126 Hcircumflex 124 IJ 132 Iacute CD Ibreve 12C Icircumflex CE " +
			"Idieresis CF Idotaccent 130 Ifraktur 2111 Igrave CC Imacron 12A Iogonek 12E Iota 399 " +
			"Iotadieresis 3AA Iotatonos 38A Itilde 128 Jcircumflex 134 Kappa 39A Kcommaaccent 136 Lacute 139 " +
			"Lambda 39B Lcaron 13D Lcommaaccent 13B Ldot 13F Lslash 141 Mu 39C Nacute 143 Ncaron 147 " +
			"Ncommaaccent 145 Ntilde D1 Nu 39D OE 152 Oacute D3 Obreve 14E Ocircumflex D4 Odieresis D6 " +
			"Ograve D2 Ohungarumlaut 150 Omacron 14C Omega 2126 Omegatonos 38F Omicron 39F Omicrontonos 38C " +
			"Oslash D8 Oslashacute 1FE Otilde D5 Phi 3A6 Pi 3A0 Psi 3A8 Racute 154 Rcaron 158 " +
			"Rcommaaccent 156 Rfraktur 211C Rho 3A1 SF010000 250C SF020000 2514 SF030000 2510 SF040000 2518 " +
			"SF050000 253C SF060000 252C SF070000 2534 SF080000 251C SF090000 2524 SF100000 2500 " +
			"SF110000 2502 SF190000 2561 SF200000 2562 SF210000 2556 SF220000 2555 SF230000 2563 " +
			"SF240000 2551 SF250000 2557 SF260000 255D SF270000 255C SF280000 255B SF360000 255E " +
			"SF370000 255F SF380000 255A SF390000 2554 SF400000 2569 SF410000 2566 SF420000 2560 " +
			"SF430000 2550 SF440000 256C SF450000 2567 SF460000 2568 SF470000 2564 SF480000 2565 " +
			"SF490000 2559 SF500000 2558 SF510000 2552 SF520000 2553 SF530000 256B SF540000 256A Sacute 15A " +
			"Scaron 160 Scedilla 15E Scircumflex 15C Scommaaccent 218 Sigma 3A3 Tau 3A4 Tbar 166 Tcaron 164 " +
			"Tcommaaccent 162 Theta 398 Thorn DE Uacute DA Ubreve 16C Ucircumflex DB Udieresis DC Ugrave D9 " +
			"Uhungarumlaut 170 Umacron 16A Uogonek 172 Upsilon 3A5 Upsilon1 3D2 Upsilondieresis 3AB " +
			"Upsilontonos 38E Uring 16E Utilde 168 Wacute 1E82 Wcircumflex 174 Wdieresis 1E84 Wgrave 1E80 " +
			"Xi 39E Yacute DD Ycircumflex 176 Ydieresis 178 Ygrave 1EF2 Zacute 179 Zcaron 17D Zdotaccent 17B " +
			"Zeta 396 aacute E1 abreve 103 acircumflex E2 acute B4 adieresis E4 ae E6 aeacute 1FD " +
			"afii00208 2015 afii10017 410 afii10018 411 afii10019 412 afii10020 413 afii10021 414 " +
			"afii10022 415 afii10023 401 afii10024 416 afii10025 417 afii10026 418 afii10027 419 " +
			"afii10028 41A afii10029 41B afii10030 41C afii10031 41D afii10032 41E afii10033 41F " +
			"afii10034 420 afii10035 421 afii10036 422 afii10037 423 afii10038 424 afii10039 425 " +
			"afii10040 426 afii10041 427 afii10042 428 afii10043 429 afii10044 42A afii10045 42B " +
			"afii10046 42C afii10047 42D afii10048 42E afii10049 42F afii10050 490 afii10051 402 " +
			"afii10052 403 afii10053 404 afii10054 405 afii10055 406 afii10056 407 afii10057 408 " +
			"afii10058 409 afii10059 40A afii10060 40B afii10061 40C afii10062 40E afii10065 430 " +
			"afii10066 431 afii10067 432 afii10068 433 afii10069 434 afii10070 435 afii10071 451 " +
			"afii10072 436 afii10073 437 afii10074 438 afii10075 439 afii10076 43A afii10077 43B " +
			"afii10078 43C afii10079 43D afii10080 43E afii10081 43F afii10082 440 afii10083 441 " +
			"afii10084 442 afii10085 443 afii10086 444 afii10087 445 afii10088 446 afii10089 447 " +
			"afii10090 448 afii10091 449 afii10092 44A afii10093 44B afii10094 44C afii10095 44D " +
			"afii10096 44E afii10097 44F afii10098 491 afii10099 452 afii10100 453 afii10101 454 " +
			"afii10102 455 afii10103 456 afii10104 457 afii10105 458 afii10106 459 afii10107 45A " +
			"afii10108 45B afii10109 45C afii10110 45E afii10145 40F afii10193 45F afii10846 4D9 " +
			"afii61248 2105 afii61289 2113 afii61352 2116 agrave E0 aleph 2135 alpha 3B1 alphatonos 3AC " +
			"amacron 101 ampersand 26 angle 2220 angleleft 2329 angleright 232A aogonek 105 apple F8FF " +
			"approxequal 2248 aring E5 aringacute 1FB arrowboth 2194 arrowdblboth 21D4 arrowdbldown 21D3 " +
			"arrowdblleft 21D0 arrowdblright 21D2 arrowdblup 21D1 arrowdown 2193 arrowhorizex F8E7 " +
			"arrowleft 2190 arrowright 2192 arrowup 2191 arrowupdn 2195 arrowupdnbse 21A8 arrowvertex F8E6 " +
			"asciicircum 5E asciitilde 7E asterisk 2A asteriskmath 2217 at 40 atilde E3 backslash 5C bar 7C " +
			"beta 3B2 block 2588 braceex F8F4 braceleft 7B braceleftbt F8F3 braceleftmid F8F2 " +
			"bracelefttp F8F1 braceright 7D bracerightbt F8FE bracerightmid F8FD bracerighttp F8FC " +
			"bracketleft 5B bracketleftbt F8F0 bracketleftex F8EF bracketlefttp F8EE bracketright 5D " +
			"bracketrightbt F8FB bracketrightex F8FA bracketrighttp F8F9 breve 2D8 brokenbar A6 bullet 2022 " +
			"cacute 107 caron 2C7 carriagereturn 21B5 ccaron 10D ccedilla E7 ccircumflex 109 cdotaccent 10B " +
			"cedilla B8 cent A2 chi 3C7 circle 25CB circlemultiply 2297 circleplus 2295 circumflex 2C6 " +
			"club 2663 colon 3A comma 2C congruent 2245 copyright A9 copyrightsans F8E9 copyrightserif F6D9 " +
			"currency A4 dagger 2020 daggerdbl 2021 dcaron 10F dcroat 111 degree B0 delta 3B4 diamond 2666 " +
			"dieresis A8 dieresistonos 385 divide F7 dkshade 2593 dnblock 2584 dollar 24 dotaccent 2D9 " +
			"dotlessi 131 dotmath 22C5 eacute E9 ebreve 115 ecaron 11B ecircumflex EA edieresis EB " +
			"edotaccent 117 egrave E8 eight 38 eightsuperior 2078 element 2208 ellipsis 2026 emacron 113 " +
			"emdash 2014 emptyset 2205 endash 2013 eng 14B eogonek 119 epsilon 3B5 epsilontonos 3AD equal 3D " +
			"equivalence 2261 estimated 212E eta 3B7 etatonos 3AE eth F0 exclam 21 exclamdbl 203C " +
			"exclamdown A1 existential 2203 female 2640 ff FB00 ffi FB03 ffl FB04 fi FB01 filledbox 25A0 " +
			"filledrect 25AC five 35 fiveeighths 215D fivesuperior 2075 fl FB02 florin 192 four 34 " +
			"foursuperior 2074 fraction 2044 franc 20A3 gamma 3B3 gbreve 11F gcircumflex 11D " +
			"gcommaaccent 123 gdotaccent 121 germandbls DF gradient 2207 grave 60 greater 3E " +
			"greaterequal 2265 guillemotleft AB guillemotright BB guilsinglleft 2039 guilsinglright 203A " +
			"hbar 127 hcircumflex 125 heart 2665 house 2302 hungarumlaut 2DD hyphen 2D iacute ED ibreve 12D " +
			"icircumflex EE idieresis EF igrave EC ij 133 imacron 12B infinity 221E integral 222B " +
			"integralbt 2321 integralex F8F5 integraltp 2320 intersection 2229 invbullet 25D8 invcircle 25D9 " +
			"invsmileface 263B iogonek 12F iota 3B9 iotadieresis 3CA iotadieresistonos 390 iotatonos 3AF " +
			"itilde 129 jcircumflex 135 kappa 3BA kcommaaccent 137 kgreenlandic 138 lacute 13A lambda 3BB " +
			"lcaron 13E lcommaaccent 13C ldot 140 less 3C lessequal 2264 lfblock 258C lira 20A4 " +
			"logicaland 2227 logicalnot AC logicalor 2228 longs 17F lozenge 25CA lslash 142 ltshade 2591 " +
			"macron AF male 2642 minus 2212 minute 2032 mu B5 multiply D7 musicalnote 266A " +
			"musicalnotedbl 266B nacute 144 napostrophe 149 ncaron 148 ncommaaccent 146 nine 39 " +
			"ninesuperior 2079 notelement 2209 notequal 2260 notsubset 2284 nsuperior 207F ntilde F1 nu 3BD " +
			"numbersign 23 oacute F3 obreve 14F ocircumflex F4 odieresis F6 oe 153 ogonek 2DB ograve F2 " +
			"ohungarumlaut 151 omacron 14D omega 3C9 omega1 3D6 omegatonos 3CE omicron 3BF omicrontonos 3CC " +
			"one 31 oneeighth 215B onehalf BD onequarter BC onesuperior B9 openbullet 25E6 ordfeminine AA " +
			"ordmasculine BA orthogonal 221F oslash F8 oslashacute 1FF otilde F5 paragraph B6 parenleft 28 " +
			"parenleftbt F8ED parenleftex F8EC parenlefttp F8EB parenright 29 parenrightbt F8F8 " +
			"parenrightex F8F7 parenrighttp F8F6 partialdiff 2202 percent 25 period 2E periodcentered B7 " +
			"perpendicular 22A5 perthousand 2030 peseta 20A7 phi 3C6 phi1 3D5 pi 3C0 plus 2B plusminus B1 " +
			"product 220F propersubset 2282 propersuperset 2283 proportional 221D psi 3C8 question 3F " +
			"questiondown BF quotedbl 22 quotedblbase 201E quotedblleft 201C quotedblright 201D " +
			"quoteleft 2018 quotereversed 201B quoteright 2019 quotesinglbase 201A quotesingle 27 racute 155 " +
			"radical 221A radicalex F8E5 rcaron 159 rcommaaccent 157 reflexsubset 2286 reflexsuperset 2287 " +
			"registered AE registersans F8E8 registerserif F6DA revlogicalnot 2310 rho 3C1 ring 2DA " +
			"rtblock 2590 sacute 15B scaron 161 scedilla 15F scircumflex 15D scommaaccent 219 second 2033 " +
			"section A7 semicolon 3B seven 37 seveneighths 215E sevensuperior 2077 shade 2592 sigma 3C3 " +
			"sigma1 3C2 similar 223C six 36 sixsuperior 2076 slash 2F smileface 263A space 20 spade 2660 " +
			"sterling A3 suchthat 220B summation 2211 sun 263C tau 3C4 tbar 167 tcaron 165 tcommaaccent 163 " +
			"therefore 2234 theta 3B8 theta1 3D1 thorn FE three 33 threeeighths 215C threequarters BE " +
			"threesuperior B3 tilde 2DC tonos 384 trademark 2122 trademarksans F8EA trademarkserif F6DB " +
			"triagdn 25BC triaglf 25C4 triagrt 25BA triagup 25B2 two 32 twosuperior B2 uacute FA ubreve 16D " +
			"ucircumflex FB udieresis FC ugrave F9 uhungarumlaut 171 umacron 16B underscore 5F " +
			"underscoredbl 2017 union 222A universal 2200 uogonek 173 upblock 2580 upsilon 3C5 " +
			"upsilondieresis 3CB upsilondieresistonos 3B0 upsilontonos 3CD uring 16F utilde 169 wacute 1E83 " +
			"wcircumflex 175 wdieresis 1E85 weierstrass 2118 wgrave 1E81 xi 3BE yacute FD ycircumflex 177 " +
			"ydieresis FF yen A5 ygrave 1EF3 zacute 17A zcaron 17E zdotaccent 17C zero 30 zerosuperior 2070 " +
			"zeta 3B6 ";

		/// <summary>
		/// Returns true with the code point when the exact name is in the table, otherwise false. A
		/// null name makes the dictionary lookup throw ArgumentNullException. Names such as
		/// "uni20AC" or "a.sc" are not handled here, so callers must resolve those forms
		/// themselves.
		/// </summary>
		internal static bool TryGetValue(string name, out int value)
		{
			// The table is built on the first call and never rebuilt, so a change to Data takes
			// effect only in a new process.
			if (table == null)
			{
				// Entries go into a local dictionary first, so that the shared field is published
				// only when complete.
				Dictionary<string, int> names = new Dictionary<string, int>();
				// RemoveEmptyEntries drops the empty token that the trailing space, or any doubled
				// space, would otherwise create. Without it, names and values could fall out of
				// their even and odd positions.
				string[] parts = Data.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				// Steps two tokens at a time. The i + 1 guard skips a last token that has no
				// value: with five tokens, pairs start at 0 and 2, and token 4 is ignored.
				for (int i = 0; i + 1 < parts.Length; i += 2)
				{
					// The indexer is used instead of Add, so a name listed twice keeps its later
					// value rather than throwing. Convert.ToInt32 with base 16 turns "F8FF" into
					// 63743. A value longer than eight hex digits would throw OverflowException.
					names[parts[i]] = System.Convert.ToInt32(parts[i + 1], 16);
				}
				// Assigning the field last marks the table as built for every later call.
				table = names;
			}
			// An exact, case-sensitive match is required: "Eacute" gives 0xC9 while "eacute" gives
			// 0xE9, and "EACUTE" is not found.
			return table.TryGetValue(name, out value);
		}
	}
}
