/*
 * Short-based enums that name the numeric option values of the scanner control's properties. Each
 * member's number is the value written to the property, so renumbering a member changes what the
 * scanner receives. They hold no logic.
 */
namespace Elredor.ContamaticaUtils
{
    // Option values of the Fujitsu FiScn scanner control's properties (ScanTo, FileType, Overwrite, ...),
    // as Scanner sets them (short values).

    public enum ScanToOptions : short { DisplayImage = 0, File = 1, Dib = 2, Raw = 3 }

    public enum ImageTypes : short { BMP = 0, TIFF = 1, MultiPageTIFF = 2, JPEG = 3, PDF = 4 }

    public enum OverwriteMode : short { Confirm = 0, Overwrite = 1, Increment = 2 }

    public enum ScanningFilesOutlines : short { DoNotUse = 0, Use = 1 }

    public enum CompressionMethods : short { None = 0, CCITTGroup3 = 1, CCITTGroup4 = 2, JPEG = 3 }

    public enum JpegQualityOptions : short { AutomaticQuality = 0, Low = 1, Medium = 2, High = 3 }

    public enum PixelTypes : short { BlackAndWhite = 0, GrayScale = 1, Color = 2 }

    /// <summary>
    /// Values jump from 3 to 99, so a short read back from the control can fall between members and
    /// have no name.
    /// </summary>
    public enum Resolutions : short { R200 = 0, R300 = 1, R400 = 2, R600 = 3, CustomResolution = 99 }

    public enum PaperSupplyOptions : short { Flatbed = 0, ADF = 1, ADFDuplex = 2 }

    public enum NoiseRemoveLevels : short { None = 0, Standard = 1, High = 2 }

    public enum MultiFeedDetectionLevels : short { None = 0, Low = 1, Medium = 2, High = 3 }

    public enum SkipEmptyPageOption : short { DoNotSkip = 0, UpToDuringFacingPage = 1, UpToDuringBackPage = 2 }

    public enum EmptyBlackPageDetectionLevels : short { DoNotSkip = 0, UpToDuringFrontAndBackPage = 1 }

    public enum OverScanDetectionLevels : short { Off = 0, On = 1 }
}
