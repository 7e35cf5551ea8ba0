using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// Contains methods for file system IO.
	/// </summary>
	internal class IO
	{
		#region Native
		
		/// <summary>
		/// Layout has to match the native SHFILEINFO, since SHGetFileInfo writes into it by
		/// reference.
		/// </summary>
		[StructLayout( LayoutKind.Sequential )]
		private struct SHFILEINFO
		{
			public IntPtr hIcon;
			public IntPtr iIcon;
			public uint dwAttributes;
			[MarshalAs( UnmanagedType.ByValTStr, SizeConst = MAX_PATH )]
			public string szDisplayName;
			[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 80 )]
			public string szTypeName;
		};

		private const uint SHGFI_ICON = 0x000000100;
		private const uint SHGFI_LARGEICON = 0x000000000;
		private const uint SHGFI_SMALLICON = 0x000000001;
		internal const int FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
		internal const int FILE_ATTRIBUTE_NORMAL = 0x00000080;

		internal const int MAX_PATH = 260;

		[DllImport( "shell32.dll" )]
		private static extern IntPtr SHGetFileInfo( string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags );
		
		[DllImport( "shlwapi.dll", CharSet = CharSet.Auto )]
		internal static extern bool PathRelativePathTo( System.Text.StringBuilder pszPath, string pszFrom, int dwAttrFrom, string pszTo, int dwAttrTo );

		[DllImport( "shlwapi.dll", CharSet = CharSet.Auto )]
		private static extern long StrFormatByteSize( long fileSize, [MarshalAs( UnmanagedType.LPTStr )] StringBuilder buffer, int bufferSize );

		[DllImport( "user32.dll" )]
		private static extern bool DestroyIcon( IntPtr hIcon );

        #endregion

        #region Internals

        /// <summary>
        /// Returns true if path childDir is inside parentDir.
        /// </summary>
        /// <param name="parentDir">Parent dir path.</param>
        /// <param name="childDir">Child dir path.</param>
        /// <returns>
        /// <para>
        /// 		On success, the method returns true.
        /// </para>
        /// <para>
        /// 		Exceptional situations (e.g. any of dirs does not exist)
        /// 		are handled and processed without exceptions;
        ///    thereat the method returns false.
        /// </para>
        /// </returns>
        internal static bool IsInsideDirectory( string parentDir, string childDir )
        {
            // Climbs the parents of childDir and compares full names case-insensitively; a missing
            // directory on the way gives false.
            try
            {
                DirectoryInfo parent = new DirectoryInfo( parentDir );
                if( !parent.Exists )
                {
                    return false;
                }
                DirectoryInfo child = new DirectoryInfo( childDir );
                while( child != null )
                {
                    if( !child.Exists )
                    {
                        return false;
                    }

                    if( string.Compare( child.FullName, parent.FullName, true ) == 0 )
                    {
                        return true;
                    }

                    child = child.Parent;
                }
            }
            catch { }
            return false;
        }

        internal static string GetLocalPath( string path )
        {
            // legal absolute or relative path should be obtain with TryCreate()
            Uri uri;
            // Relative paths are kept too; a relative URI only has its '/' turned into the
            // platform separator.
            if( Uri.TryCreate( path, UriKind.RelativeOrAbsolute, out uri ) == false )
            {
                return null;
            }

            if( uri.IsAbsoluteUri )
            {
                path = uri.LocalPath;
            }
            else
            {
                path = uri.OriginalString.Replace( '/', Path.DirectorySeparatorChar );
            }

            return Uri.UnescapeDataString( path );
        }

		internal static string GetRelativePath( string path, string relativeTo )
		{
            try
            {
                // Return the same path on null or empty path
                if( relativeTo == null || relativeTo.Length == 0 || path.Length == 0 )
                {
                    return path;
                }

                // Return empty path on non-File URI
                Uri relToUri = new Uri( path );
                if( !relToUri.IsFile )
                {
                    return string.Empty;
                }

                // A trailing separator is added so the Uri treats relativeTo as a folder; without
                // it MakeRelativeUri resolves against its parent.
                string folderString = relativeTo[ relativeTo.Length - 1 ] == Path.DirectorySeparatorChar ? relativeTo : relativeTo + Path.DirectorySeparatorChar;
                Uri folderUri = new Uri( folderString );

                // The URI escapes (such as %20) are undone before the separators are converted.
                string retVal = System.Uri.UnescapeDataString( folderUri.MakeRelativeUri( relToUri ).ToString() );
                retVal = retVal.Replace( '/', Path.DirectorySeparatorChar );
                return retVal;


            }
            catch { return path; }
		}

        /// <summary>
        /// Gets path relative to a folder.
        /// </summary>
        /// <param name="path">Path to process.</param>
        /// <param name="relativeTo">Folder, relative to which a path will be returned.</param>
        /// <returns></returns>
        internal static string GetRelativePath2( string path, string relativeTo )
        {
            try
            {
                // Return the same path on null or empty path
                if( relativeTo == null || relativeTo.Length == 0 || path.Length == 0 )
                {
                    return path;
                }

                // Return empty path on non-File URI
                Uri relToUri = new Uri( path );
                if( !relToUri.IsFile )
                {
                    return string.Empty;
                }

                string folderString = relativeTo[ relativeTo.Length - 1 ] == Path.DirectorySeparatorChar ? relativeTo : relativeTo + Path.DirectorySeparatorChar;
                Uri folderUri = new Uri( folderString );

                // Unlike GetRelativePath, the result is left escaped, so spaces stay as %20.
                Uri relative = folderUri.MakeRelativeUri( relToUri );
                string result = relative.OriginalString;
                result = result.Replace( '/', Path.DirectorySeparatorChar );
                return result;

            }
            catch { return path; }
        }

        /// <summary>
        /// Gets full path of a path relative to a folder.
        /// </summary>
        /// <param name="baseFolder">Folder, relative to which <paramref name="relPath"/> is given.</param>
        /// <param name="relPath">Path to process.</param>
        /// <returns></returns>
        internal static string GetFullPath( string baseFolder, string relPath )
        {
            // Rooted, null or empty paths come back as they are; only relative ones are combined
            // with baseFolder.
            if( relPath == null || relPath.Length == 0 || Path.IsPathRooted( relPath ) )
                return relPath;
            return Path.GetFullPath( Path.Combine( baseFolder, relPath ) );
        }

        /// <summary>
        /// Modifies <paramref name="file"/> to have <paramref name="newExtension"/>.
        /// </summary>
        /// <param name="file">File whose extension should be changed.</param>
        /// <param name="newExtension">New extension to be set (without a leading dot).</param>
        /// <returns><paramref name="file"/> with modified extension.</returns>
        internal static string ModifyFileExtension( string file, string newExtension )
        {
            string dir = Path.GetDirectoryName( file );
            dir = Path.Combine( dir, Path.GetFileNameWithoutExtension( file ) );
            if( !string.IsNullOrEmpty( newExtension ) )
            {
                // Works with or without a leading dot, for example ("a\\b.txt", ".xml") and
                // ("a\\b.txt", "xml") both give "a\\b.xml".
                if( newExtension[ 0 ] == '.' )
                {
                    newExtension = newExtension.Substring( 1 );
                }
                dir = dir + "." + newExtension;
            }
            return dir;
        }

        internal static string GetFileSizeAsString( string filename )
        {
            FileInfo fi = new FileInfo( filename );
            return GetFileSizeAsString( fi.Length );
        }

        internal static string GetFileSizeAsString( long size )
        {
            StringBuilder buf = new StringBuilder( 255 );
            StrFormatByteSize( size, buf, 255 );
            return buf.ToString();
        }

        internal static bool IsFolderInside( string folderPath, string path )
        {
            folderPath = System.IO.Path.GetFullPath( folderPath );
            path = System.IO.Path.GetFullPath( path );

            // Compared as lowercase text with no separator check, so "C:\\Foo" also matches
            // "C:\\Foobar".
            folderPath = folderPath.ToLower();
            path = path.ToLower();

            return path.StartsWith( folderPath );
        }

        internal static bool DirectoryHasContent( string path )
        {
            bool res = false;

            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo( path );

                res = ( dirInfo.Exists && dirInfo.GetFileSystemInfos().Length > 0 );
            }
            catch { }

            return res;
        }

        internal static Image GetFileImage( string path )
        {
            try
            {

                SHFILEINFO shFileInfo = new SHFILEINFO();
                SHGetFileInfo( path, 0, ref shFileInfo,
                    (uint) Marshal.SizeOf( shFileInfo ),
                    SHGFI_ICON | SHGFI_SMALLICON );

                // The bitmap is copied before the native icon handle is destroyed; a copy from
                // after DestroyIcon would have no icon.
                Icon fileIcon = Icon.FromHandle( shFileInfo.hIcon );

                Bitmap fileBmp = fileIcon.ToBitmap();

                DestroyIcon( fileIcon.Handle );

                return fileBmp;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Checks if a given string is well-formed path string and returns
        /// the normalized path string if and only if some path detailes were retrieved.
        /// </summary>
        /// <param name="path">Path to be checked.</param>
        /// <param name="absoluteOnly"> [true] if path should be anticipated relaticely
        /// to volume root; [false], if drive and device names ( "X:..." and "\\...",
        /// respectuevly) are allowed.</param>
        /// <param name="normalized">If <paramref name="path"/> is well-formed,
        /// the normalized path string is stored here ([absoluteOnly] determines where
        /// from the path will be anticipated); otherwise [String.Empty].</param>
        /// <param name="e">If <paramref name="path"/> is rejected, an exception
        /// providing detales on the unwell-formed path is stored here; otherwise [null].</param>
        /// <returns>[true] if <paramref name="path"/> is well-formed, otherwise [false].</returns>
        /// <remarks>When calling this method from a new thread, work directory will be [System.Environment.SystemDirectory]
        /// until the method completes the check.</remarks>
        internal static bool IsWellFormedPath( string path, bool absoluteOnly,
            out string normalized, out Exception e )
        {
            e = null;
            normalized = string.Empty;
            string prevDir = null;
            try
            {
                // The working directory is changed for the check, so GetFullPath resolves against
                // a known place; the finally always puts it back.
                TakeTempWorkDirectory( out prevDir );

                normalized = Path.GetFullPath( path );

                // True when the input has no drive letter but the resolved path does, that is the
                // path depends on the current drive or directory.
                bool isTolerable = ( -1 == path.IndexOf( Path.VolumeSeparatorChar ) )
                    && ( -1 != normalized.IndexOf( Path.VolumeSeparatorChar ) );

                if( isTolerable )
                {
                    if( absoluteOnly )
                    {
                        normalized = string.Empty;
                        e = new PathIsNotAbsoluteException();
                    }
                    else if( Path.IsPathRooted( path ) )
                    {
                        // Rooted without a drive, for example "\\x": this strips the "C:" taken
                        // from the current drive.
                        normalized = normalized.Substring( 2 );
                    }
                    else if( System.Environment.CurrentDirectory.Length < normalized.Length )
                    {
                        // Strips the current directory prefix and its separator, for example
                        // "C:\\w" and "C:\\w\\a" give "a".
                        normalized = normalized.Substring( ( System.Environment.CurrentDirectory.EndsWith( "\\" ) ? 0 : 1 )
                            + System.Environment.CurrentDirectory.Length );
                    }
                    else
                    {
                        StringBuilder builder = new StringBuilder( MAX_PATH );
                        IO.PathRelativePathTo( builder, System.Environment.CurrentDirectory,
                            IO.FILE_ATTRIBUTE_DIRECTORY, normalized, IO.FILE_ATTRIBUTE_DIRECTORY );
                        normalized = builder.ToString();
                    }
                }
            }
            catch( Exception t )
            {
                e = t;
            }
            finally
            {
                RestoreWorkDirectory( prevDir );
            }

            return e == null;
        }

        /// <summary>
        /// Checks if a given string is well-formed file name string.
        /// </summary>
        /// <param name="fileName">File name to be checked.</param>
        /// <param name="e">If <paramref name="fileName"/> is rejected, an exception
        /// providing detales on the unwell-formed file name is stored here; otherwise [null].</param>
        /// <returns>[true] if <paramref name="fileName"/> is well-formed, otherwise [false].</returns>
        /// <remarks>When calling this method from a new thread, work directory will be [System.Environment.SystemDirectory]
        /// until the method completes the check.</remarks>
        internal static bool IsWellFormedFileName( string fileName, out Exception e )
        {
            return IsWellFormedFileName( fileName, true, false, out e );
        }

        /// <summary>
        /// Checks if a given string is well-formed file name string.
        /// </summary>
        /// <param name="fileName">File name to be checked.</param>
        /// <param name="emptyFileNameAllowed">[true] empty file names are allowed;
        /// [false], string.Empty is rejected.</param>
        /// <param name="canContainDirectory">[true], directory containment in a file
        /// will not lead to rejecting the file; [false] otherwise.</param>
        /// <param name="e">If <paramref name="fileName"/> is rejected, an exception
        /// providing detales on the unwell-formed file name is stored here; otherwise [null].</param>
        /// <returns>[true] if <paramref name="fileName"/> is well-formed, otherwise [false].</returns>
        /// <remarks>When calling this method from a new thread, work directory will be [System.Environment.SystemDirectory]
        /// until the method completes the check.</remarks>
        internal static bool IsWellFormedFileName( string fileName, bool emptyFileNameAllowed, bool canContainDirectory,
            out Exception e )
        {
            string normalized;

            if( !IsWellFormedPath( fileName, false, out normalized, out e ) )
            {
                return false;
            }

            // A file name holding directory parts is rejected, or cut to its last part when
            // canContainDirectory is set.
            string justFileName = Path.GetFileName( fileName );
            if( justFileName != fileName )
            {
                if( canContainDirectory )
                {
                    fileName = justFileName;
                }
                else
                {
                    e = new FileNameContainsDirectoryException();
                    return false;
                }
            }

            if( !emptyFileNameAllowed && string.IsNullOrEmpty( Path.GetFileNameWithoutExtension( fileName ) ) )
            {
                e = new FileNameIsEmptyException();
                return false;
            }

            if( FileWorks.IsReservedFileName( fileName ) )
            {
                e = new FileNameIsDeviceException();
                return false;
            }

            string fullPath = Path.GetFullPath( fileName );

            // If the name resolves outside the current directory, ".." or dots alone are being
            // used, so it is rejected.
            if( ( string.IsNullOrEmpty( Path.GetExtension( fileName ) )
                && string.IsNullOrEmpty( Path.GetFileNameWithoutExtension( fileName ) ) )
                || Path.GetDirectoryName( fullPath ) != Environment.CurrentDirectory )
            {
                e = new FileNameConsistsOfDotsException();
                return false;
            }

            return true;
        }

        #endregion

        #region Helpers

        private static void TakeTempWorkDirectory( out string prevDir )
        {
            prevDir = null;
            try
            {
                string cwd = System.IO.Directory.GetCurrentDirectory();

                // When the current directory contains a drive separator, it is left in place and
                // prevDir stays null, so nothing is restored later.
                if( -1 != cwd.IndexOf( Path.VolumeSeparatorChar ) ) //The working drive is set with path
                    return;

                prevDir = cwd;
                System.IO.Directory.SetCurrentDirectory( System.Environment.SystemDirectory );
            }
            catch { }
        }

        private static void RestoreWorkDirectory( string prevDir )
        {
            try
            {
                if( prevDir != null )
                {
                    System.IO.Directory.SetCurrentDirectory( prevDir );
                }
            }
            catch { }
        }

        #endregion

    }

}
