/*
 * Fills the form's pipe load lookup with fixed entries, one for each combination of pipe
 * specification, nominal size and a trailing number taken from 6, 8, 9, 11 and 12.
 * InitPipeMaxAllowLoadData does nothing but call Add on _dicPipeMaxAllowLoad, so that field must
 * already hold a dictionary before the method runs. Each key is the specification, an underscore,
 * the size with its A suffix, another underscore and the number. Each value is a string of decimal
 * digits, which callers must parse before doing arithmetic with it. Because Add rejects a key that
 * is already present, the method can run only once per dictionary unless the dictionary is emptied
 * first.
 */
using System.Windows.Forms;


using Newtonsoft.Json;

namespace Elletro
{
	public partial class BraceInfoForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Adds 335 entries in all. Each of the five KS D groups gets 60: twelve sizes from 25A to
		/// 300A, each with five numbers. CPVC gets 35 because it stops at 100A. A lookup for a
		/// combination outside this grid, such as CPVC_125A_6, finds nothing: the indexer throws
		/// KeyNotFoundException and TryGetValue returns false. Callers that accept other sizes
		/// therefore need their own fallback. Keys are compared as whole strings, spaces and the #
		/// sign included, so callers should build them in exactly this form.
		/// </summary>
		private void InitPipeMaxAllowLoadData()
		{
			// Within each size block the value falls as the trailing number rises; for 25A here it
			// goes 450, 338, 295, 245, 212 across 6, 8, 9, 11 and 12. The numbers are unevenly
			// spaced and have no entries between them. A caller holding 7 or 10 therefore gets no
			// match, and the table does no interpolation.
			_dicPipeMaxAllowLoad.Add("KS D 3507_25A_6", "450");
			_dicPipeMaxAllowLoad.Add("KS D 3507_25A_8", "338");
			_dicPipeMaxAllowLoad.Add("KS D 3507_25A_9", "295");
			_dicPipeMaxAllowLoad.Add("KS D 3507_25A_11", "245");
			_dicPipeMaxAllowLoad.Add("KS D 3507_25A_12", "212");

			// Inside a specification the values grow with nominal size. In this group the 6
			// entries climb from 450 at 25A and 729 at 32A up to 106894 at 300A.
			_dicPipeMaxAllowLoad.Add("KS D 3507_32A_6", "729");
			_dicPipeMaxAllowLoad.Add("KS D 3507_32A_8", "547");
			_dicPipeMaxAllowLoad.Add("KS D 3507_32A_9", "478");
			_dicPipeMaxAllowLoad.Add("KS D 3507_32A_11", "397");
			_dicPipeMaxAllowLoad.Add("KS D 3507_32A_12", "343");

			_dicPipeMaxAllowLoad.Add("KS D 3507_40A_6", "969");
			_dicPipeMaxAllowLoad.Add("KS D 3507_40A_8", "727");
			_dicPipeMaxAllowLoad.Add("KS D 3507_40A_9", "635");
			_dicPipeMaxAllowLoad.Add("KS D 3507_40A_11", "528");
			_dicPipeMaxAllowLoad.Add("KS D 3507_40A_12", "456");

			// Here the 6 value 1770 is about 1.33 times the 8 value 1328, which matches 8/6. The 9
			// value is 1160, however, not the 1180 that the same ratio would give. The entries do
			// not follow one ratio throughout, so each must be edited on its own.
			_dicPipeMaxAllowLoad.Add("KS D 3507_50A_6", "1770");
			_dicPipeMaxAllowLoad.Add("KS D 3507_50A_8", "1328");
			_dicPipeMaxAllowLoad.Add("KS D 3507_50A_9", "1160");
			_dicPipeMaxAllowLoad.Add("KS D 3507_50A_11", "964");
			_dicPipeMaxAllowLoad.Add("KS D 3507_50A_12", "832");

			_dicPipeMaxAllowLoad.Add("KS D 3507_65A_6", "2832");
			_dicPipeMaxAllowLoad.Add("KS D 3507_65A_8", "2127");
			_dicPipeMaxAllowLoad.Add("KS D 3507_65A_9", "1859");
			_dicPipeMaxAllowLoad.Add("KS D 3507_65A_11", "1545");
			_dicPipeMaxAllowLoad.Add("KS D 3507_65A_12", "1334");

			_dicPipeMaxAllowLoad.Add("KS D 3507_80A_6", "4452");
			_dicPipeMaxAllowLoad.Add("KS D 3507_80A_8", "3341");
			_dicPipeMaxAllowLoad.Add("KS D 3507_80A_9", "2918");
			_dicPipeMaxAllowLoad.Add("KS D 3507_80A_11", "2425");
			_dicPipeMaxAllowLoad.Add("KS D 3507_80A_12", "2094");

			_dicPipeMaxAllowLoad.Add("KS D 3507_100A_6", "8168");
			_dicPipeMaxAllowLoad.Add("KS D 3507_100A_8", "6130");
			_dicPipeMaxAllowLoad.Add("KS D 3507_100A_9", "5354");
			_dicPipeMaxAllowLoad.Add("KS D 3507_100A_11", "4449");
			_dicPipeMaxAllowLoad.Add("KS D 3507_100A_12", "3842");

			_dicPipeMaxAllowLoad.Add("KS D 3507_125A_6", "13424");
			_dicPipeMaxAllowLoad.Add("KS D 3507_125A_8",  "10074");
			_dicPipeMaxAllowLoad.Add("KS D 3507_125A_9", "8798");
			_dicPipeMaxAllowLoad.Add("KS D 3507_125A_11", "7311");
			_dicPipeMaxAllowLoad.Add("KS D 3507_125A_12", "6315");

			_dicPipeMaxAllowLoad.Add("KS D 3507_150A_6", "19054");
			_dicPipeMaxAllowLoad.Add("KS D 3507_150A_8", "14299");
			_dicPipeMaxAllowLoad.Add("KS D 3507_150A_9", "12488");
			_dicPipeMaxAllowLoad.Add("KS D 3507_150A_11", "10378");
			_dicPipeMaxAllowLoad.Add("KS D 3507_150A_12", "8963");

			_dicPipeMaxAllowLoad.Add("KS D 3507_200A_6", "39897");
			_dicPipeMaxAllowLoad.Add("KS D 3507_200A_8", "29943");
			_dicPipeMaxAllowLoad.Add("KS D 3507_200A_9", "26150");
			_dicPipeMaxAllowLoad.Add("KS D 3507_200A_11", "21731");
			_dicPipeMaxAllowLoad.Add("KS D 3507_200A_12", "18769");

			_dicPipeMaxAllowLoad.Add("KS D 3507_250A_6", "68481");
			_dicPipeMaxAllowLoad.Add("KS D 3507_250A_8", "50431");
			_dicPipeMaxAllowLoad.Add("KS D 3507_250A_9", "44809");
			_dicPipeMaxAllowLoad.Add("KS D 3507_250A_11", "36741");
			_dicPipeMaxAllowLoad.Add("KS D 3507_250A_12", "32210");

			_dicPipeMaxAllowLoad.Add("KS D 3507_300A_6", "106894");
			_dicPipeMaxAllowLoad.Add("KS D 3507_300A_8", "78720");
			_dicPipeMaxAllowLoad.Add("KS D 3507_300A_9", "69943");
			_dicPipeMaxAllowLoad.Add("KS D 3507_300A_11", "57350");
			_dicPipeMaxAllowLoad.Add("KS D 3507_300A_12", "50280");

			// The prefix for this group and the two KS D 3576 groups contains spaces, a # and a
			// number before the first underscore. For example, 'KS D 3562 #40', '_', '50A', '_'
			// and '9' join into 'KS D 3562 #40_50A_9', which maps to '1581'.
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_25A_6", "597");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_25A_8", "448");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_25A_9", "391");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_25A_11", "325");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_25A_12", "281");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_32A_6", "1027");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_32A_8", "771");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_32A_9", "673");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_32A_11", "559");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_32A_12", "483");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_40A_6", "1407");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_40A_8", "1055");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_40A_9", "922");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_40A_11", "766");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_40A_12", "661");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_50A_6", "2413");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_50A_8", "1811");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_50A_9", "1581");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_50A_11", "1314");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_50A_12", "1135");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_65A_6", "5022");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_65A_8", "3769");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_65A_9", "3291");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_65A_11", "2735");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_65A_12", "2362");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_80A_6", "7506");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_80A_8", "5663");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_80A_9", "4920");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_80A_11", "4088");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_80A_12", "3531");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_100A_6", "13606");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_100A_8", "10211");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_100A_9", "8918");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_100A_11", "7411");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_100A_12", "6400");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_125A_6", "22829");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_125A_8", "17133");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_125A_9", "14962");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_125A_11", "12434");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_125A_12", "10739");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_150A_6", "34778");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_150A_8", "26100");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_150A_9", "22794");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_150A_11", "18943");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_150A_12", "16360");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_200A_6", "70402");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_200A_8", "52836");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_200A_9", "46143");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_200A_11", "38346");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_200A_12", "33119");

			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_250A_6", "120374");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_250A_8", "88646");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_250A_9", "78763");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_250A_11", "64581");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_250A_12", "56620");

			// This row holds the largest value in the table, 198019. That is well within the range
			// of a 32-bit int, so parsing any value here with int.Parse cannot overflow. None of
			// the strings carries a sign, a group separator or a decimal point.
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_300A_6", "198019");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_300A_8", "145826");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_300A_9", "129568");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_300A_11", "106239");
			_dicPipeMaxAllowLoad.Add("KS D 3562 #40_300A_12", "93150");

			// KS D 3576 appears twice, as #10 and #20, and only the part after # keeps their keys
			// apart. If that part were removed, the first Add of the #20 block would throw because
			// the key would already exist. For instance, KS D 3576 #10_50A_6 maps to 1462, while
			// KS D 3576 #20_50A_6 maps to 1738.
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_25A_6", "415");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_25A_8", "311");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_25A_9", "272");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_25A_11", "226");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_25A_12", "195");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_32A_6", "687");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_32A_8", "515");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_32A_9", "450");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_32A_11", "374");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_32A_12", "323");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_40A_6", "909");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_40A_8", "682");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_40A_9", "596");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_40A_11", "495");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_40A_12", "428");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_50A_6", "1462");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_50A_8", "1097");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_50A_9", "958");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_50A_11", "796");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_50A_12", "688");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_65A_6", "2488");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_65A_8", "1867");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_65A_9", "1630");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_65A_11", "1355");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_65A_12", "1170");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_80A_6", "3599");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_80A_8", "2701");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_80A_9", "2359");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_80A_11", "1960");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_80A_12", "1693");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_100A_6", "6052");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_100A_8", "4542");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_100A_9", "3966");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_100A_11", "3296");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_100A_12", "2847");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_125A_6", "9884");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_125A_8", "7418");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_125A_9", "6478");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_125A_11", "5383");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_125A_12", "4650");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_150A_6", "13958");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_150A_8", "10475");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_150A_9", "9148");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_150A_11", "7602");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_150A_12", "6566");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_200A_6", "29625");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_200A_8", "22233");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_200A_9", "19417");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_200A_11", "16136");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_200A_12", "13936");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_250A_6", "43976");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_250A_8", "32385");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_250A_9", "28774");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_250A_11", "23593");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_250A_12", "20680");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_300A_6", "70364");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_300A_8", "51818");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_300A_9", "46041");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_300A_11", "37751");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #10_300A_12", "33100");

			// This block mirrors the #10 block key for key, differing only in the prefix and the
			// values. For example, 25A_6 is 443 here against 415 under #10, and 300A_6 is 99731
			// against 70364.
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_25A_6", "443");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_25A_8", "332");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_25A_9", "290");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_25A_11", "241");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_25A_12", "208");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_32A_6", "736");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_32A_8", "552");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_32A_9", "482");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_32A_11", "401");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_32A_12", "346");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_40A_6", "943");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_40A_8", "708");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_40A_9", "618");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_40A_11", "514");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_40A_12", "443");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_50A_6", "1738");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_50A_8", "1304");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_50A_9", "1139");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_50A_11", "946");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_50A_12", "817");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_65A_6", "2862");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_65A_8", "2148");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_65A_9", "1876");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_65A_11", "1559");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_65A_12", "1346");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_80A_6", "4635");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_80A_8", "3479");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_80A_9", "3038");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_80A_11", "2525");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_80A_12", "2180");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_100A_6", "7635");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_100A_8", "5730");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_100A_9", "5004");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_100A_11", "4158");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_100A_12", "3592");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_125A_6", "14305");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_125A_8", "10736");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_125A_9", "9376");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_125A_11", "7792");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_125A_12", "6729");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_150A_6", "20313");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_150A_8", "15245");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_150A_9", "13314");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_150A_11", "11064");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_150A_12", "9556");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_200A_6", "46462");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_200A_8", "34870");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_200A_9", "30453");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_200A_11", "25307");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_200A_12", "21857");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_250A_6", "69473");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_250A_8", "51161");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_250A_9", "45458");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_250A_11", "37273");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_250A_12", "32680");

			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_300A_6", "99731");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_300A_8", "73444");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_300A_9", "65256");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_300A_11", "53506");
			_dicPipeMaxAllowLoad.Add("KS D 3576 #20_300A_12", "46910");

			// At the smallest size this group has the lowest values of the KS D groups: 123 for
			// 25A_6, against 415 to 597 in the other four. The same key shape therefore yields
			// very different loads depending on the prefix text alone.
			_dicPipeMaxAllowLoad.Add("KS D 3595_25A_6", "123");
			_dicPipeMaxAllowLoad.Add("KS D 3595_25A_8", "92");
			_dicPipeMaxAllowLoad.Add("KS D 3595_25A_9", "81");
			_dicPipeMaxAllowLoad.Add("KS D 3595_25A_11", "67");
			_dicPipeMaxAllowLoad.Add("KS D 3595_25A_12", "58");

			_dicPipeMaxAllowLoad.Add("KS D 3595_32A_6", "216");
			_dicPipeMaxAllowLoad.Add("KS D 3595_32A_8", "162");
			_dicPipeMaxAllowLoad.Add("KS D 3595_32A_9", "141");
			_dicPipeMaxAllowLoad.Add("KS D 3595_32A_11", "117");
			_dicPipeMaxAllowLoad.Add("KS D 3595_32A_12", "101");

			_dicPipeMaxAllowLoad.Add("KS D 3595_40A_6", "316");
			_dicPipeMaxAllowLoad.Add("KS D 3595_40A_8", "237");
			_dicPipeMaxAllowLoad.Add("KS D 3595_40A_9", "207");
			_dicPipeMaxAllowLoad.Add("KS D 3595_40A_11", "172");
			_dicPipeMaxAllowLoad.Add("KS D 3595_40A_12", "148");

			_dicPipeMaxAllowLoad.Add("KS D 3595_50A_6", "412");
			_dicPipeMaxAllowLoad.Add("KS D 3595_50A_8", "309");
			_dicPipeMaxAllowLoad.Add("KS D 3595_50A_9", "270");
			_dicPipeMaxAllowLoad.Add("KS D 3595_50A_11", "224");
			_dicPipeMaxAllowLoad.Add("KS D 3595_50A_12", "194");

			_dicPipeMaxAllowLoad.Add("KS D 3595_65A_6", "850");
			_dicPipeMaxAllowLoad.Add("KS D 3595_65A_8", "638");
			_dicPipeMaxAllowLoad.Add("KS D 3595_65A_9", "557");
			_dicPipeMaxAllowLoad.Add("KS D 3595_65A_11", "463");
			_dicPipeMaxAllowLoad.Add("KS D 3595_65A_12", "399");

			_dicPipeMaxAllowLoad.Add("KS D 3595_80A_6", "2483");
			_dicPipeMaxAllowLoad.Add("KS D 3595_80A_8", "1864");
			_dicPipeMaxAllowLoad.Add("KS D 3595_80A_9", "1627");
			_dicPipeMaxAllowLoad.Add("KS D 3595_80A_11", "1352");
			_dicPipeMaxAllowLoad.Add("KS D 3595_80A_12", "1168");

			_dicPipeMaxAllowLoad.Add("KS D 3595_100A_6", "4144");
			_dicPipeMaxAllowLoad.Add("KS D 3595_100A_8", "3110");
			_dicPipeMaxAllowLoad.Add("KS D 3595_100A_9", "2716");
			_dicPipeMaxAllowLoad.Add("KS D 3595_100A_11", "2257");
			_dicPipeMaxAllowLoad.Add("KS D 3595_100A_12", "1949");

			_dicPipeMaxAllowLoad.Add("KS D 3595_125A_6", "5877");
			_dicPipeMaxAllowLoad.Add("KS D 3595_125A_8", "4410");
			_dicPipeMaxAllowLoad.Add("KS D 3595_125A_9", "3852");
			_dicPipeMaxAllowLoad.Add("KS D 3595_125A_11", "3201");
			_dicPipeMaxAllowLoad.Add("KS D 3595_125A_12", "2764");

			_dicPipeMaxAllowLoad.Add("KS D 3595_150A_6", "12433");
			_dicPipeMaxAllowLoad.Add("KS D 3595_150A_8", "9331");
			_dicPipeMaxAllowLoad.Add("KS D 3595_150A_9", "8149");
			_dicPipeMaxAllowLoad.Add("KS D 3595_150A_11", "6772");
			_dicPipeMaxAllowLoad.Add("KS D 3595_150A_12", "5849");

			_dicPipeMaxAllowLoad.Add("KS D 3595_200A_6", "22535");
			_dicPipeMaxAllowLoad.Add("KS D 3595_200A_8", "16912");
			_dicPipeMaxAllowLoad.Add("KS D 3595_200A_9", "14770");
			_dicPipeMaxAllowLoad.Add("KS D 3595_200A_11", "12274");
			_dicPipeMaxAllowLoad.Add("KS D 3595_200A_12", "10601");

			_dicPipeMaxAllowLoad.Add("KS D 3595_250A_6", "33356");
			_dicPipeMaxAllowLoad.Add("KS D 3595_250A_8", "24564");
			_dicPipeMaxAllowLoad.Add("KS D 3595_250A_9", "21825");
			_dicPipeMaxAllowLoad.Add("KS D 3595_250A_11", "17895");
			_dicPipeMaxAllowLoad.Add("KS D 3595_250A_12", "15690");

			_dicPipeMaxAllowLoad.Add("KS D 3595_300A_6", "47579");
			_dicPipeMaxAllowLoad.Add("KS D 3595_300A_8", "35039");
			_dicPipeMaxAllowLoad.Add("KS D 3595_300A_9", "31132");
			_dicPipeMaxAllowLoad.Add("KS D 3595_300A_11", "25527");
			_dicPipeMaxAllowLoad.Add("KS D 3595_300A_12", "22380");

			// CPVC keys use a prefix with no spaces, such as CPVC_25A_6. Its sizes end at 100A, so
			// unlike the KS D groups no keys from 125A to 300A exist for this material.
			_dicPipeMaxAllowLoad.Add("CPVC_25A_6", "113");
			_dicPipeMaxAllowLoad.Add("CPVC_25A_8", "85");
			_dicPipeMaxAllowLoad.Add("CPVC_25A_9", "74");
			_dicPipeMaxAllowLoad.Add("CPVC_25A_11", "61");
			_dicPipeMaxAllowLoad.Add("CPVC_25A_12", "46");

			_dicPipeMaxAllowLoad.Add("CPVC_32A_6", "229");
			_dicPipeMaxAllowLoad.Add("CPVC_32A_8", "172");
			_dicPipeMaxAllowLoad.Add("CPVC_32A_9", "150");
			_dicPipeMaxAllowLoad.Add("CPVC_32A_11", "125");
			_dicPipeMaxAllowLoad.Add("CPVC_32A_12", "108");

			_dicPipeMaxAllowLoad.Add("CPVC_40A_6", "349");
			_dicPipeMaxAllowLoad.Add("CPVC_40A_8", "262");
			_dicPipeMaxAllowLoad.Add("CPVC_40A_9", "229");
			_dicPipeMaxAllowLoad.Add("CPVC_40A_11", "190");
			_dicPipeMaxAllowLoad.Add("CPVC_40A_12", "164");

			_dicPipeMaxAllowLoad.Add("CPVC_50A_6", "680");
			_dicPipeMaxAllowLoad.Add("CPVC_50A_8", "510");
			_dicPipeMaxAllowLoad.Add("CPVC_50A_9", "445");
			_dicPipeMaxAllowLoad.Add("CPVC_50A_11", "370");
			_dicPipeMaxAllowLoad.Add("CPVC_50A_12", "277");

			_dicPipeMaxAllowLoad.Add("CPVC_65A_6", "1199");
			_dicPipeMaxAllowLoad.Add("CPVC_65A_8", "900");
			_dicPipeMaxAllowLoad.Add("CPVC_65A_9", "786");
			_dicPipeMaxAllowLoad.Add("CPVC_65A_11", "653");
			_dicPipeMaxAllowLoad.Add("CPVC_65A_12", "564");

			_dicPipeMaxAllowLoad.Add("CPVC_80A_6", "2200");
			_dicPipeMaxAllowLoad.Add("CPVC_80A_8", "1651");
			_dicPipeMaxAllowLoad.Add("CPVC_80A_9", "1442");
			_dicPipeMaxAllowLoad.Add("CPVC_80A_11", "1198");
			_dicPipeMaxAllowLoad.Add("CPVC_80A_12", "1035");

			// Adding a size or number means one Add per combination, using the same key format.
			// The order of the Add calls has no effect on lookups. If any new key repeats an
			// existing one, though, Add throws ArgumentException, and every entry after it in this
			// method is never added.
			_dicPipeMaxAllowLoad.Add("CPVC_100A_6", "2200");
			_dicPipeMaxAllowLoad.Add("CPVC_100A_8", "1651");
			_dicPipeMaxAllowLoad.Add("CPVC_100A_9", "1442");
			_dicPipeMaxAllowLoad.Add("CPVC_100A_11", "1198");
			_dicPipeMaxAllowLoad.Add("CPVC_100A_12", "1035");
		}
	}
}
