using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace AxFiScnLib
{
//===========================================================
//  Event delegates
//===========================================================
  public delegate void _DFiScnEvents_ScanToDibEventHandler(object sender, _DFiScnEvents_ScanToDibEvent e);
  /// <summary>
  /// Handlers receive the raw image details as public fields, so any handler can change them before
  /// later handlers read them.
  /// </summary>
  public delegate void _DFiScnEvents_ScanToRawEventHandler(object sender, _DFiScnEvents_ScanToRawEvent e);
  public delegate void _DFiScnEvents_ScanToFileEventHandler(object sender, _DFiScnEvents_ScanToFileEvent e);
  
//===========================================================
//  Event class for _DFiScnEvents::ScanToDibEvents
//===========================================================
  public class _DFiScnEvents_ScanToDibEvent
  {
    /// <summary>
    /// The bitmap handle arrives as a 32-bit int exactly as the COM event passes it and is stored
    /// unchanged.
    /// </summary>
    public int hDib;

    public _DFiScnEvents_ScanToDibEvent(int hDib)
    {
            this.hDib = hDib;      
        }
  }
  
//===========================================================
//  Event class for _DFiScnEvents::ScanToRawEvents
//===========================================================
  public class _DFiScnEvents_ScanToRawEvent
  {
    public short resolution;
    public int imageWidth;
    public int imageLength;
    public short bitPerPixel;
    public short compressionType;
    public int size;
    /// <summary>
    /// hRaw is the handle to the raw image data; size, width, length, bits per pixel and
    /// compression type travel with it so a handler can interpret the bytes without querying the
    /// control.
    /// </summary>
    public int hRaw;

    /// <summary>
    /// Parameters are copied field for field in COM event order; keep this order in step with
    /// ScanToRaw, which passes them positionally.
    /// </summary>
    public _DFiScnEvents_ScanToRawEvent(
        short resolution,
        int imageWidth,
        int imageLength,
        short bitPerPixel,
        short compressionType,
        int size,
        int hRaw)
        {
            this.resolution = resolution;
            this.imageWidth = imageWidth;
            this.imageLength = imageLength;
            this.bitPerPixel = bitPerPixel;
            this.compressionType = compressionType;
            this.size = size;
            this.hRaw = hRaw;      
        }
  }

//===========================================================
//  Event class for _DFiScnEvents::ScanToFileEvents
//===========================================================
  public class _DFiScnEvents_ScanToFileEvent
  {
    /// <summary>
    /// scanCount and fileName are copied straight from the COM event; fileName is not checked for
    /// null or empty.
    /// </summary>
    public int scanCount;
    public string fileName;
    
    public _DFiScnEvents_ScanToFileEvent(int scanCount, string fileName)
    {
            this.scanCount = scanCount;
            this.fileName = fileName;      
        }
  }

//===========================================================
//  _DFiScnEvents Event Multicaster class
//===========================================================
  [ClassInterface(ClassInterfaceType.None)]
  public class AxFiScnEventMulticaster : FiScnLib._DFiScnEvents
  {
    /// <summary>
    /// Every event is forwarded to this control through its RaiseOn methods, so it must be non-null
    /// before the COM control fires anything; the constructor does not check it.
    /// </summary>
    AxFiScn parent;

    /// <summary>
    /// The same parent is passed as the sender of every event this multicaster raises, so handlers
    /// see the host control rather than this object.
    /// </summary>
    public AxFiScnEventMulticaster(AxFiScn parent)
    {
      this.parent = parent;
    }

  /// Multicast method for DFiScnEvents::ScanToDib events
  public virtual void ScanToDib(int hDib)
  {
    // Create event
    _DFiScnEvents_ScanToDibEvent e = new _DFiScnEvents_ScanToDibEvent(hDib);
    
    // Raise our wrapper event
    parent.RaiseOnScanToDib(parent, e);
  }

  /// Multicast method for DFiScnEvents::ScanToRawEvents events
  public virtual void ScanToRaw(short resolution, int imageWidth, int imageLength, short bitPerPixel, short compressionType, int size, int hRaw)
  {
    // Create event
    _DFiScnEvents_ScanToRawEvent e = new _DFiScnEvents_ScanToRawEvent(resolution, imageWidth, imageLength, bitPerPixel, compressionType, size, hRaw);
    
    // Raise our wrapper event
    parent.RaiseOnScanToRaw(parent, e);
  }

  /// Multicast method for DFiScnEvents::DetectJobSeparatorEvents events
  public virtual void DetectJobSeparator()
  {
    // Create event
    EventArgs e = new EventArgs();
    
    // Raise our wrapper event
    parent.RaiseOnDetectJobSeparator(parent, e);
  }

  /// Multicast method for DFiScnEvents::NegotiateCapabilities events
  public virtual void NegotiateCapabilities()
  {
    // Create event
    EventArgs e = new EventArgs();
    
    // Raise our wrapper event
    parent.RaiseOnNegotiateCapabilities(parent, e);
  }

  /// Multicast method for DFiScnEvents::ScanToFile events
  public virtual void ScanToFile(int scanCount, string fileName)
  {
    // Create event
    _DFiScnEvents_ScanToFileEvent e = new _DFiScnEvents_ScanToFileEvent(scanCount, fileName);
    
    // Raise our wrapper event
    parent.RaiseOnScanToFile(parent, e);
  }

  /// Multicast method for DFiScnEvents::BeforeScan events
  public virtual void BeforeScan()
  {
    // Create event
    EventArgs e = new EventArgs();
    
    // Raise our wrapper event
    parent.RaiseOnBeforeScan(parent, e);
  }

}
 
  }
