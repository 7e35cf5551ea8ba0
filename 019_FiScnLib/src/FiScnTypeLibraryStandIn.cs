// Stand-in for the part of the FiScn control's type library (Fujitsu FiScn ActiveX, FiScn.ocx) that this
// interop assembly lacks: the control's properties, the coclass interface FiScn and the event interface.
// DispIds and types are those AxFiScn (018) uses. The control itself exists only on Windows.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace FiScnLib
{
	public partial interface _DFiScn
	{
		/// <summary>
		/// A DispId is the dispatch id the runtime sends to the control for this property. Renaming
		/// the C# property changes nothing at run time, but changing the number reaches a different
		/// property of the control.
		/// </summary>
		[DispId(1)]
		short PixelType { get; set; }

		/// <summary>
		/// The same property is declared again on FiScnClass below. Each pair in this file uses the
		/// same id and type in both places, and a change to one must be copied to the other.
		/// </summary>
		[DispId(2)]
		short FileType { get; set; }

		[DispId(3)]
		short CompressionType { get; set; }

		[DispId(4)]
		short ScanTo { get; set; }

		/// <summary>
		/// String properties cross to the control as COM strings and are converted on every get and
		/// set.
		/// </summary>
		[DispId(5)]
		string FileName { get; set; }

		[DispId(6)]
		short ScanCount { get; set; }

		[DispId(7)]
		short Resolution { get; set; }

		[DispId(8)]
		short CustomResolution { get; set; }

		[DispId(9)]
		short Halftone { get; set; }

		[DispId(10)]
		string HalftoneFile { get; set; }

		[DispId(11)]
		short Brightness { get; set; }

		[DispId(12)]
		short Contrast { get; set; }

		[DispId(13)]
		short Threshold { get; set; }

		/// <summary>
		/// Through dispatch calls a bool travels as a COM boolean rather than an integer. The short
		/// properties are 16-bit, so a larger number can reach them from C# only through an
		/// explicit cast, which keeps just its low 16 bits.
		/// </summary>
		[DispId(14)]
		bool Reverse { get; set; }

		[DispId(15)]
		short Background { get; set; }

		[DispId(16)]
		short Outline { get; set; }

		[DispId(17)]
		bool Mirroring { get; set; }

		[DispId(18)]
		short Gamma { get; set; }

		[DispId(19)]
		string GammaFile { get; set; }

		/// <summary>
		/// The float properties are single precision; a double assigned to them needs a cast and
		/// loses precision.
		/// </summary>
		[DispId(20)]
		float CustomPaperWidth { get; set; }

		[DispId(21)]
		float CustomPaperLength { get; set; }

		[DispId(22)]
		short PaperSize { get; set; }

		[DispId(23)]
		short PaperSupply { get; set; }

		[DispId(24)]
		bool ShowSourceUI { get; set; }

		[DispId(25)]
		bool SourceCurrentScan { get; set; }

		/// <summary>
		/// RegionLeft, RegionTop, RegionWidth and RegionLength have consecutive ids 26 to 29 and
		/// the same float type, so they are set together.
		/// </summary>
		[DispId(26)]
		float RegionLeft { get; set; }

		[DispId(27)]
		float RegionTop { get; set; }

		[DispId(28)]
		float RegionWidth { get; set; }

		[DispId(29)]
		float RegionLength { get; set; }

		[DispId(30)]
		bool IsExistsFB { get; set; }

		[DispId(31)]
		string ImageScanner { get; set; }

		/// <summary>
		/// ErrorCode is one of the few int properties; the rest of the numeric settings are mostly
		/// short or float.
		/// </summary>
		[DispId(32)]
		int ErrorCode { get; set; }

		[DispId(33)]
		bool SilentMode { get; set; }

		[DispId(34)]
		short FileNumber { get; set; }

		/// <summary>
		/// The ids jump here from 34 to 42 and skip further numbers later on. A new property must
		/// take its id from the control's type library, not the next free number.
		/// </summary>
		[DispId(42)]
		short JobControl { get; set; }

		[DispId(43)]
		bool UndefinedScanning { get; set; }

		[DispId(44)]
		string TwainDS { get; set; }

		/// <summary>
		/// The Endorser properties are spread over ids 46 to 48, 59, 60, 75, 76, 103 and 107, so
		/// related settings are grouped here by name, not by id.
		/// </summary>
		[DispId(46)]
		bool Endorser { get; set; }

		[DispId(47)]
		int EndorserCounter { get; set; }

		[DispId(48)]
		string EndorserString { get; set; }

		/// <summary>
		/// FileNumber2 is an int with id 49, separate from the short FileNumber with id 34. Setting
		/// one does not set the other on the C# side.
		/// </summary>
		[DispId(49)]
		int FileNumber2 { get; set; }

		[DispId(50)]
		short Overwrite { get; set; }

		[DispId(51)]
		short Orientation { get; set; }

		[DispId(52)]
		short AutoSeparation { get; set; }

		[DispId(55)]
		short Report { get; set; }

		[DispId(56)]
		string ReportFile { get; set; }

		[DispId(57)]
		string ParentAppName { get; set; }

		[DispId(58)]
		short JpegQuality { get; set; }

		[DispId(59)]
		float EndorserOffset { get; set; }

		[DispId(60)]
		short EndorserDirection { get; set; }

		[DispId(61)]
		short Binding { get; set; }

		[DispId(62)]
		short SkipWhitePage { get; set; }

		[DispId(63)]
		short SkipBlackPage { get; set; }

		[DispId(64)]
		short DoubleFeed { get; set; }

		[DispId(65)]
		short Filter { get; set; }

		/// <summary>
		/// AutoBoarderDetection (id 66) and AutoBorderDetection (id 87) are distinct properties.
		/// Choosing one by its similar name reaches a different id.
		/// </summary>
		[DispId(66)]
		bool AutoBoarderDetection { get; set; }

		[DispId(67)]
		short ThresholdCurve { get; set; }

		[DispId(69)]
		bool PreFiltering { get; set; }

		[DispId(70)]
		bool Smoothing { get; set; }

		[DispId(71)]
		short NoiseRemoval { get; set; }

		[DispId(72)]
		int PageCount { get; set; }

		[DispId(73)]
		bool CloseSourceUI { get; set; }

		[DispId(74)]
		short Rotation { get; set; }

		[DispId(75)]
		short EndorserCountStep { get; set; }

		[DispId(76)]
		short EndorserCountDirection { get; set; }

		[DispId(77)]
		short BackgroundColor { get; set; }

		[DispId(78)]
		float CustomGamma { get; set; }

		[DispId(79)]
		bool LongPage { get; set; }

		[DispId(80)]
		int FileCounter { get; set; }

		[DispId(85)]
		short SEE { get; set; }

		[DispId(86)]
		short MultiFeed { get; set; }

		/// <summary>
		/// This is the second of the two similar border-detection names, with its own id, 87.
		/// </summary>
		[DispId(87)]
		bool AutoBorderDetection { get; set; }

		[DispId(92)]
		bool Indicator { get; set; }

		[DispId(93)]
		short Highlight { get; set; }

		[DispId(94)]
		short OverScan { get; set; }

		[DispId(95)]
		short Shadow { get; set; }

		[DispId(96)]
		short Unit { get; set; }

		/// <summary>
		/// AIQCNotice and AIQCResult take adjacent ids 101 and 102. MultiFeedNotice and
		/// MultiFeedResult below follow the same pattern with ids 104 and 105.
		/// </summary>
		[DispId(101)]
		bool AIQCNotice { get; set; }

		[DispId(102)]
		bool AIQCResult { get; set; }

		[DispId(103)]
		short EndorserFont { get; set; }

		/// <summary>
		/// MultiFeedNotice sits apart from the short MultiFeed property (id 86) and has its own id
		/// and type.
		/// </summary>
		[DispId(104)]
		bool MultiFeedNotice { get; set; }

		[DispId(105)]
		bool MultiFeedResult { get; set; }

		[DispId(106)]
		int PageNumber { get; set; }

		/// <summary>
		/// At 107, EndorserSide has the highest id in the interface; its int type must match the
		/// declaration on FiScnClass.
		/// </summary>
		[DispId(107)]
		int EndorserSide { get; set; }

	}

	/// <summary>
	/// The Guid is the interface id the runtime asks the COM object for. Because of ComImport with
	/// CoClass, C# code can write new FiScn(), which creates a FiScnClass. One reference then gives
	/// both the properties and the events.
	/// </summary>
	[Guid("383DF551-B568-4E66-99C6-8ABBEE951537")]
	[CoClass(typeof(FiScnClass))]
	[ComImport()]
	public interface FiScn : _DFiScn, _DFiScnEvents_Event
	{
	}

	/// <summary>
	/// ComEventInterface tells the runtime that subscribing to these .NET events is served by
	/// _DFiScnEvents_EventProvider for the source interface _DFiScnEvents. ComVisible(false) keeps
	/// this .NET-side interface out of COM.
	/// </summary>
	[ComEventInterface(typeof(_DFiScnEvents), typeof(_DFiScnEvents_EventProvider))]
	[TypeLibType(((short)16))]
	[ComVisible(false)]
	public interface _DFiScnEvents_Event
	{
		/// <summary>
		/// Each event here has a matching extern event on FiScnClass and an explicit add/remove in
		/// the provider. Adding an event means touching all three places.
		/// </summary>
		event _DFiScnEvents_ScanToDibEventHandler ScanToDib;
		event _DFiScnEvents_ScanToRawEventHandler ScanToRaw;
		event _DFiScnEvents_DetectJobSeparatorEventHandler DetectJobSeparator;
		/// <summary>
		/// As with the other five events, the handler's delegate type fixes the arguments the
		/// control's callback is converted into.
		/// </summary>
		event _DFiScnEvents_NegotiateCapabilitiesEventHandler NegotiateCapabilities;
		event _DFiScnEvents_ScanToFileEventHandler ScanToFile;
		/// <summary>
		/// BeforeScan completes the set of six events that FiScn exposes through this interface.
		/// </summary>
		event _DFiScnEvents_BeforeScanEventHandler BeforeScan;
	}

	public partial class FiScnClass
	{
		/// <summary>
		/// The class gives no bodies. With extern and InternalCall of type Runtime, the runtime
		/// supplies each accessor and turns it into a dispatch call on the COM object, using the
		/// DispId above it.
		/// </summary>
		[DispId(1)]
		public virtual extern short PixelType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		/// <summary>
		/// The class keeps the same order, ids and types as the interface, one property per pair of
		/// lines.
		/// </summary>
		[DispId(2)]
		public virtual extern short FileType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(3)]
		public virtual extern short CompressionType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(4)]
		public virtual extern short ScanTo { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(5)]
		public virtual extern string FileName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(6)]
		public virtual extern short ScanCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(7)]
		public virtual extern short Resolution { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(8)]
		public virtual extern short CustomResolution { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(9)]
		public virtual extern short Halftone { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(10)]
		public virtual extern string HalftoneFile { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(11)]
		public virtual extern short Brightness { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(12)]
		public virtual extern short Contrast { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(13)]
		public virtual extern short Threshold { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(14)]
		public virtual extern bool Reverse { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(15)]
		public virtual extern short Background { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(16)]
		public virtual extern short Outline { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(17)]
		public virtual extern bool Mirroring { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(18)]
		public virtual extern short Gamma { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(19)]
		public virtual extern string GammaFile { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		/// <summary>
		/// As on the interface, paper sizes and region values are floats, so they share single
		/// precision.
		/// </summary>
		[DispId(20)]
		public virtual extern float CustomPaperWidth { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(21)]
		public virtual extern float CustomPaperLength { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(22)]
		public virtual extern short PaperSize { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(23)]
		public virtual extern short PaperSupply { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(24)]
		public virtual extern bool ShowSourceUI { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(25)]
		public virtual extern bool SourceCurrentScan { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(26)]
		public virtual extern float RegionLeft { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(27)]
		public virtual extern float RegionTop { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(28)]
		public virtual extern float RegionWidth { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(29)]
		public virtual extern float RegionLength { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(30)]
		public virtual extern bool IsExistsFB { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(31)]
		public virtual extern string ImageScanner { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		/// <summary>
		/// ErrorCode is read through the same runtime dispatch as every setting, so each read is a
		/// fresh call to the control, not a cached field.
		/// </summary>
		[DispId(32)]
		public virtual extern int ErrorCode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(33)]
		public virtual extern bool SilentMode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(34)]
		public virtual extern short FileNumber { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(42)]
		public virtual extern short JobControl { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(43)]
		public virtual extern bool UndefinedScanning { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(44)]
		public virtual extern string TwainDS { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(46)]
		public virtual extern bool Endorser { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(47)]
		public virtual extern int EndorserCounter { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(48)]
		public virtual extern string EndorserString { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(49)]
		public virtual extern int FileNumber2 { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(50)]
		public virtual extern short Overwrite { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(51)]
		public virtual extern short Orientation { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(52)]
		public virtual extern short AutoSeparation { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(55)]
		public virtual extern short Report { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(56)]
		public virtual extern string ReportFile { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(57)]
		public virtual extern string ParentAppName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(58)]
		public virtual extern short JpegQuality { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(59)]
		public virtual extern float EndorserOffset { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(60)]
		public virtual extern short EndorserDirection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(61)]
		public virtual extern short Binding { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(62)]
		public virtual extern short SkipWhitePage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(63)]
		public virtual extern short SkipBlackPage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(64)]
		public virtual extern short DoubleFeed { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(65)]
		public virtual extern short Filter { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		/// <summary>
		/// Ids 66 and 87 are kept here exactly as on the interface, so the two border-detection
		/// names keep reaching different properties.
		/// </summary>
		[DispId(66)]
		public virtual extern bool AutoBoarderDetection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(67)]
		public virtual extern short ThresholdCurve { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(69)]
		public virtual extern bool PreFiltering { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(70)]
		public virtual extern bool Smoothing { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(71)]
		public virtual extern short NoiseRemoval { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(72)]
		public virtual extern int PageCount { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(73)]
		public virtual extern bool CloseSourceUI { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(74)]
		public virtual extern short Rotation { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(75)]
		public virtual extern short EndorserCountStep { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(76)]
		public virtual extern short EndorserCountDirection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(77)]
		public virtual extern short BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(78)]
		public virtual extern float CustomGamma { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(79)]
		public virtual extern bool LongPage { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(80)]
		public virtual extern int FileCounter { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(85)]
		public virtual extern short SEE { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(86)]
		public virtual extern short MultiFeed { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		/// <summary>
		/// AutoBorderDetection keeps id 87 here, matching the interface.
		/// </summary>
		[DispId(87)]
		public virtual extern bool AutoBorderDetection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(92)]
		public virtual extern bool Indicator { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(93)]
		public virtual extern short Highlight { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(94)]
		public virtual extern short OverScan { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(95)]
		public virtual extern short Shadow { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(96)]
		public virtual extern short Unit { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(101)]
		public virtual extern bool AIQCNotice { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(102)]
		public virtual extern bool AIQCResult { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(103)]
		public virtual extern short EndorserFont { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(104)]
		public virtual extern bool MultiFeedNotice { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(105)]
		public virtual extern bool MultiFeedResult { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		[DispId(106)]
		public virtual extern int PageNumber { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		/// <summary>
		/// This is the last property; after it the class declares only the six runtime-backed
		/// events.
		/// </summary>
		[DispId(107)]
		public virtual extern int EndorserSide { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
		/// <summary>
		/// The extern events are also supplied by the runtime. A subscription is routed to the
		/// event provider that ComEventInterface names, not stored in a field of this class.
		/// </summary>
		public virtual extern event _DFiScnEvents_ScanToDibEventHandler ScanToDib;
		public virtual extern event _DFiScnEvents_ScanToRawEventHandler ScanToRaw;
		public virtual extern event _DFiScnEvents_DetectJobSeparatorEventHandler DetectJobSeparator;
		public virtual extern event _DFiScnEvents_NegotiateCapabilitiesEventHandler NegotiateCapabilities;
		public virtual extern event _DFiScnEvents_ScanToFileEventHandler ScanToFile;
		public virtual extern event _DFiScnEvents_BeforeScanEventHandler BeforeScan;
	}

	internal sealed partial class _DFiScnEvents_EventProvider
	{
		/// <summary>
		/// This is an explicit interface implementation. A += or -= made through
		/// _DFiScnEvents_Event goes to add_ScanToDib or remove_ScanToDib of this class, and those
		/// methods fill the sink-helper list that ReleaseSinks later walks.
		/// </summary>
		event _DFiScnEvents_ScanToDibEventHandler _DFiScnEvents_Event.ScanToDib { add { add_ScanToDib(value); } remove { remove_ScanToDib(value); } }
		event _DFiScnEvents_ScanToRawEventHandler _DFiScnEvents_Event.ScanToRaw { add { add_ScanToRaw(value); } remove { remove_ScanToRaw(value); } }
		event _DFiScnEvents_DetectJobSeparatorEventHandler _DFiScnEvents_Event.DetectJobSeparator { add { add_DetectJobSeparator(value); } remove { remove_DetectJobSeparator(value); } }
		event _DFiScnEvents_NegotiateCapabilitiesEventHandler _DFiScnEvents_Event.NegotiateCapabilities { add { add_NegotiateCapabilities(value); } remove { remove_NegotiateCapabilities(value); } }
		event _DFiScnEvents_ScanToFileEventHandler _DFiScnEvents_Event.ScanToFile { add { add_ScanToFile(value); } remove { remove_ScanToFile(value); } }
		/// <summary>
		/// The other five events forward the same way, each to its own add_ and remove_ pair.
		/// </summary>
		event _DFiScnEvents_BeforeScanEventHandler _DFiScnEvents_Event.BeforeScan { add { add_BeforeScan(value); } remove { remove_BeforeScan(value); } }
		/// <summary>
		/// The finalizer runs on the garbage collector's thread when the provider is collected, so
		/// callbacks on connections that were never removed stop then at the latest.
		/// </summary>
		~_DFiScnEvents_EventProvider()
		{
			// An exception that escaped a finalizer would end the process, which is why
			// ReleaseSinks catches everything.
			this.ReleaseSinks();
		}

		// Unadvises every sink helper and releases the connection point (what the provider's finalizer does).
		private void ReleaseSinks()
		{
			// The lock is on the provider instance itself. Enter comes before the try, so the
			// finally calls Exit only once the lock is really held.
			System.Threading.Monitor.Enter(this);
			// Everything that touches the connection point and the helper list happens inside this
			// try, so the lock is released even when a COM call fails.
			try
			{
				// After one full run both fields are null, so a second call does nothing. The same
				// happens when no connection point was ever obtained.
				if (this.m_ConnectionPoint != null)
				{
					// Each helper holds the cookie its Advise returned. The loop must finish
					// before the connection point is released, because Unadvise needs it.
					foreach (_DFiScnEvents_SinkHelper helper in this.m_aEventSinkHelpers)
					{
						// Unadvise with the cookie ends that sink's callbacks; a cookie the point
						// does not know makes it throw.
						this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
					}
					// ReleaseComObject drops this wrapper's reference to the connection point, so
					// its use must come before this line.
					Marshal.ReleaseComObject(this.m_ConnectionPoint);
					// Clearing the field makes a later call skip the block.
					this.m_ConnectionPoint = null;
					// The helper list is dropped with the connection point, since its cookies are
					// meaningless without it.
					this.m_aEventSinkHelpers = null;
				}
			}
			catch (System.Exception)
			{
			}
			finally
			{
				// Exit runs on every path out, including when an exception was thrown and caught
				// above. Any exception ends the cleanup where it occurred and leaves the fields
				// set, so a later call starts again from the first helper.
				System.Threading.Monitor.Exit(this);
			}
		}
	}
}
