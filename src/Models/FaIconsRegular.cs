/*
 * Holds a static table of string constants that name glyphs, each value a single character meant
 * to be placed in text. The members fall into three kinds: ASCII punctuation, digits and letters;
 * escapes in the Unicode Private Use Area, which show an icon only in a font that maps those code
 * points; and ordinary Unicode symbols such as the chess pieces. Every value is one UTF-16 code
 * unit, so its Length is 1. Because the values are const, they are compiled into each caller, so a
 * changed value reaches other assemblies only when those assemblies are rebuilt.
 */
namespace RalriVio.Models
{
	public static class FaIconsRegular
	{
		/// <summary>
		/// The first block holds plain ASCII punctuation that any text font can render.
		/// </summary>
		public const string Exclamation = "!";

		public const string Hashtag = "#";

		public const string DollarSign = "$";

		public const string Percent = "%";

		public const string Asterisk = "*";

		public const string Plus = "+";

		/// <summary>
		/// C# identifiers cannot begin with a digit, so the digit constants have a leading
		/// underscore: _0 holds "0" and so on up to _9, which holds "9".
		/// </summary>
		public const string _0 = "0";

		public const string _1 = "1";

		public const string _2 = "2";

		public const string _3 = "3";

		public const string _4 = "4";

		public const string _5 = "5";

		public const string _6 = "6";

		public const string _7 = "7";

		public const string _8 = "8";

		public const string _9 = "9";

		public const string LessThan = "<";

		public const string Equals = "=";

		public const string GreaterThan = ">";

		public const string Question = "?";

		public const string At = "@";

		/// <summary>
		/// Each letter constant has a lowercase name but holds the uppercase letter: a gives "A"
		/// and z gives "Z", so no member here yields a lowercase letter.
		/// </summary>
		public const string a = "A";

		public const string b = "B";

		public const string c = "C";

		public const string d = "D";

		public const string e = "E";

		public const string f = "F";

		public const string g = "G";

		public const string h = "H";

		public const string i = "I";

		public const string j = "J";

		public const string k = "K";

		public const string l = "L";

		public const string m = "M";

		public const string n = "N";

		public const string o = "O";

		public const string p = "P";

		public const string q = "Q";

		public const string r = "R";

		public const string s = "S";

		public const string t = "T";

		public const string u = "U";

		public const string v = "V";

		public const string w = "W";

		public const string x = "X";

		public const string y = "Y";

		public const string z = "Z";

		public const string FolderClosed = "\uE185";

		public const string Notdef = "\uE1FE";

		/// <summary>
		/// Some members hold ordinary Unicode symbols instead of escapes, like this heart. These
		/// are standard characters, so they keep their meaning in fonts without the icon mapping,
		/// while their look depends on the font in use.
		/// </summary>
		public const string Heart = "♥";

		public const string Star = "⭐";

		public const string User = "\uF007";

		public const string Clock = "\uF017";

		public const string RectangleList = "\uF022";

		public const string Flag = "\uF024";

		public const string Bookmark = "\uF02E";

		public const string Image = "\uF03E";

		public const string PenToSquare = "\uF044";

		public const string CircleXmark = "\uF057";

		public const string CircleCheck = "\uF058";

		public const string CircleQuestion = "\uF059";

		public const string Eye = "\uF06E";

		public const string EyeSlash = "\uF070";

		public const string CalendarDays = "\uF073";

		public const string Comment = "\uF075";

		public const string Folder = "\uF07B";

		public const string FolderOpen = "\uF07C";

		public const string ChartBar = "\uF080";

		public const string Comments = "\uF086";

		public const string StarHalf = "\uF089";

		public const string Lemon = "\uF094";

		public const string CreditCard = "\uF09D";

		public const string HardDrive = "\uF0A0";

		public const string HandPointRight = "\uF0A4";

		public const string HandPointLeft = "\uF0A5";

		/// <summary>
		/// HandPointUp is a literal symbol while its three siblings are escapes, so its look comes
		/// from whichever font covers that standard character.
		/// </summary>
		public const string HandPointUp = "☝";

		public const string HandPointDown = "\uF0A7";

		public const string Copy = "\uF0C5";

		public const string FloppyDisk = "\uF0C7";

		public const string Square = "■";

		public const string Envelope = "✉";

		public const string Paste = "\uF0EA";

		public const string Lightbulb = "\uF0EB";

		/// <summary>
		/// Values are not in ascending order: Bell comes after Lightbulb yet has a lower code
		/// point, so code that searches by value must scan the table rather than assume it is
		/// sorted.
		/// </summary>
		public const string Bell = "\uF0A2";

		public const string Hospital = "\uF0F8";

		public const string SquarePlus = "\uF0FE";

		public const string Circle = "●";

		public const string FaceSmile = "\uF118";

		public const string FaceFrown = "☹";

		public const string FaceMeh = "\uF11A";

		public const string Keyboard = "⌨";

		public const string Calendar = "\uF133";

		public const string CirclePlay = "\uF01D";

		public const string SquareMinus = "\uF146";

		public const string SquareCheck = "☑";

		public const string ShareFromSquare = "\uF045";

		public const string Compass = "\uF14E";

		public const string SquareCaretDown = "\uF150";

		public const string SquareCaretUp = "\uF151";

		public const string SquareCaretRight = "\uF152";

		public const string File = "\uF016";

		public const string FileLines = "\uF0F6";

		public const string ThumbsUp = "\uF087";

		public const string ThumbsDown = "\uF088";

		public const string Sun = "☀";

		public const string Moon = "⏾";

		public const string SquareCaretLeft = "\uF191";

		public const string CircleDot = "\uF192";

		public const string Building = "\uF0F7";

		public const string FilePdf = "\uF1C1";

		public const string FileWord = "\uF1C2";

		public const string FileExcel = "\uF1C3";

		public const string FilePowerpoint = "\uF1C4";

		public const string FileImage = "\uF1C5";

		public const string FileZipper = "\uF1C6";

		public const string FileAudio = "\uF1C7";

		public const string FileVideo = "\uF1C8";

		public const string FileCode = "\uF1C9";

		public const string LifeRing = "\uF1CD";

		public const string PaperPlane = "\uF1D8";

		public const string Futbol = "⚽";

		public const string Newspaper = "\uF1EA";

		public const string BellSlash = "\uF1F6";

		public const string Copyright = "©";

		public const string ClosedCaptioning = "\uF20A";

		public const string ObjectGroup = "\uF247";

		public const string ObjectUngroup = "\uF248";

		public const string NoteSticky = "\uF249";

		public const string Clone = "\uF24D";

		public const string HourglassHalf = "\uF252";

		public const string Hourglass = "⏳";

		public const string HandBackFist = "\uF255";

		public const string Hand = "✋";

		public const string HandScissors = "\uF257";

		public const string HandLizard = "\uF258";

		public const string HandSpock = "\uF259";

		public const string HandPointer = "\uF25A";

		public const string HandPeace = "✌";

		public const string Registered = "®";

		public const string CalendarPlus = "\uF271";

		public const string CalendarMinus = "\uF272";

		public const string CalendarXmark = "\uF273";

		public const string CalendarCheck = "\uF274";

		public const string Map = "\uF278";

		public const string Message = "\uF27A";

		public const string CirclePause = "\uF28B";

		public const string CircleStop = "\uF28D";

		public const string FontAwesome = "\uF2B4";

		public const string Handshake = "\uF2B5";

		public const string EnvelopeOpen = "\uF2B6";

		public const string AddressBook = "\uF2B9";

		public const string AddressCard = "\uF2BB";

		public const string CircleUser = "\uF2BD";

		public const string IdBadge = "\uF2C1";

		public const string IdCard = "\uF2C2";

		public const string WindowMaximize = "\uF2D0";

		public const string WindowMinimize = "\uF2D1";

		public const string WindowRestore = "\uF2D2";

		public const string Snowflake = "❄";

		/// <summary>
		/// TrashCan holds a lower value than Clock, which appears far earlier, another case where
		/// listing order and value order differ.
		/// </summary>
		public const string TrashCan = "\uF014";

		public const string Images = "\uF302";

		public const string Clipboard = "\uF328";

		public const string CircleDown = "\uF01A";

		public const string CircleLeft = "\uF190";

		public const string CircleRight = "\uF18E";

		public const string CircleUp = "\uF01B";

		public const string Gem = "\uF3A5";

		public const string MoneyBill1 = "\uF3D1";

		public const string RectangleXmark = "\uF2D4";

		/// <summary>
		/// The chess members are literal Unicode chess symbols, one code unit each, rather than
		/// private-use escapes.
		/// </summary>
		public const string ChessBishop = "♝";

		public const string ChessKing = "♚";

		public const string ChessKnight = "♞";

		public const string ChessPawn = "♟";

		public const string ChessQueen = "♛";

		public const string ChessRook = "♜";

		/// <summary>
		/// SquareFull holds a literal black square symbol, not the same character as Square's ■, so
		/// the two are distinct strings.
		/// </summary>
		public const string SquareFull = "⬛";

		public const string CommentDots = "\uF27B";

		public const string FaceSmileWink = "\uF4DA";

		public const string FaceAngry = "\uF556";

		public const string FaceDizzy = "\uF567";

		public const string FaceFlushed = "\uF579";

		public const string FaceFrownOpen = "\uF57A";

		public const string FaceGrimace = "\uF57F";

		public const string FaceGrin = "\uF580";

		public const string FaceGrinWide = "\uF581";

		public const string FaceGrinBeam = "\uF582";

		public const string FaceGrinBeamSweat = "\uF583";

		public const string FaceGrinHearts = "\uF584";

		public const string FaceGrinSquint = "\uF585";

		public const string FaceGrinSquintTears = "\uF586";

		public const string FaceGrinStars = "\uF587";

		public const string FaceGrinTears = "\uF588";

		public const string FaceGrinTongue = "\uF589";

		public const string FaceGrinTongueSquint = "\uF58A";

		public const string FaceGrinTongueWink = "\uF58B";

		public const string FaceGrinWink = "\uF58C";

		public const string FaceKiss = "\uF596";

		public const string FaceKissBeam = "\uF597";

		public const string FaceKissWinkHeart = "\uF598";

		public const string FaceLaugh = "\uF599";

		public const string FaceLaughBeam = "\uF59A";

		public const string FaceLaughSquint = "\uF59B";

		public const string FaceLaughWink = "\uF59C";

		public const string FaceMehBlank = "\uF5A4";

		public const string FaceRollingEyes = "\uF5A5";

		public const string FaceSadCry = "\uF5B3";

		public const string FaceSadTear = "\uF5B4";

		public const string FaceSmileBeam = "\uF5B8";

		public const string StarHalfStroke = "\uF5C0";

		public const string FaceSurprise = "\uF5C2";

		/// <summary>
		/// Because these are const strings, any of them can also serve as a switch case label or an
		/// attribute argument, which static readonly fields could not.
		/// </summary>
		public const string FaceTired = "\uF5C8";
	}
}
