/*
 * Implements the _DFiScnEvents sink that the event provider advises on the control. Each callback
 * forwards its arguments unchanged to the matching delegate field and does nothing when that field
 * is null. The provider sets one delegate per helper, so each helper acts on one event kind and
 * ignores the rest.
 */
namespace FiScnLib
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _DFiScnEvents_SinkHelper : _DFiScnEvents
    {
        public _DFiScnEvents_ScanToDibEventHandler m_ScanToDibDelegate = null;
        public _DFiScnEvents_ScanToRawEventHandler m_ScanToRawDelegate = null;
        public _DFiScnEvents_DetectJobSeparatorEventHandler m_DetectJobSeparatorDelegate = null;
        public _DFiScnEvents_NegotiateCapabilitiesEventHandler m_NegotiateCapabilitiesDelegate = null;
        public _DFiScnEvents_ScanToFileEventHandler m_ScanToFileDelegate = null;
        public _DFiScnEvents_BeforeScanEventHandler m_BeforeScanDelegate = null;
        /// <summary>
        /// The cookie returned by Advise, kept so the provider can unadvise this exact helper. It
        /// stays 0 until the provider sets it.
        /// </summary>
        public int m_dwCookie = 0;
        /// <summary>
        /// Being internal, the constructor lets only code in this assembly create helpers.
        /// </summary>
        internal _DFiScnEvents_SinkHelper()
        {
        }

        public void ScanToDib(int pDots)
        {
            if (this.m_ScanToDibDelegate != null)
            {
                this.m_ScanToDibDelegate(pDots);
            }
        }

        /// <summary>
        /// All seven scan values pass through in the same order, with no checking or conversion.
        /// </summary>
        public void ScanToRaw(short bitsPerSample, int resolution, int width, short samplePerPixel, short photometric, int dataSize, int scanerID)
        {
            if (this.m_ScanToRawDelegate != null)
            {
                this.m_ScanToRawDelegate(bitsPerSample, resolution, width, samplePerPixel, photometric, dataSize, scanerID);
            }
        }

        public void DetectJobSeparator()
        {
            if (this.m_DetectJobSeparatorDelegate != null)
            {
                this.m_DetectJobSeparatorDelegate();
            }
        }

        public void NegotiateCapabilities()
        {
            if (this.m_NegotiateCapabilitiesDelegate != null)
            {
                this.m_NegotiateCapabilitiesDelegate();
            }
        }

        /// <summary>
        /// The file name is passed on exactly as received, including a null value.
        /// </summary>
        public void ScanToFile(int ScanerID, string pFileName)
        {
            if (this.m_ScanToFileDelegate != null)
            {
                this.m_ScanToFileDelegate(ScanerID, pFileName);
            }
        }

        public void BeforeScan()
        {
            if (this.m_BeforeScanDelegate != null)
            {
                this.m_BeforeScanDelegate();
            }
        }
    }
}
