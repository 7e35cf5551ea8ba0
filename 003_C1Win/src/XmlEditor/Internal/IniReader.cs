/*
 * Reads a text file line by line into named sections and skips blank lines. IniReader.Read opens
 * the file with the system default encoding, treats header lines as section names, and collects
 * the trimmed lines that follow into the matching IniSection inside an IniSections list. Before
 * each line is stored, the reader updates CurrentSection or CurrentLine and raises NewSection or
 * NewLine, so handlers can read those properties during the call. The file is closed even when
 * reading throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.IO;

namespace C1.Win.XmlEditor.Internal
{

    internal class IniReader
    {
        internal IniReader()
        {
            mCurrentLine = String.Empty;
            mCurrentSection = String.Empty;
        }

        private const string CEmptyLinePattern = @"^\s*$";
        /// <summary>
        /// Any line whose first non-blank character is '[' matches, because the letters, spaces and
        /// closing bracket after it may all match empty.
        /// </summary>
        private const string CSectionPattern = @"^\s*\[\s*[a-z]*\s*\]*";

        internal event EventHandler NewLine;
        internal event EventHandler NewSection;

        private String mCurrentLine;
        private String mCurrentSection;

        internal String CurrentLine
        {
            get { return mCurrentLine; }
        }

        internal String CurrentSection
        {
            get { return mCurrentSection; }
        }

        internal IniSections Read( String fileName )
        {
            StreamReader reader = null;
            IniSections sections = new IniSections();

            try
            {
                // Stays true while the current header repeats an earlier one, so lines under a
                // repeated header are dropped instead of being merged into the first section.
                bool isnew = false;
                String line;
                reader = new StreamReader( fileName, Encoding.Default );
                Regex emptyLineRegex = new Regex( CEmptyLinePattern, RegexOptions.Compiled );
                Regex sectionRegex = new Regex( CSectionPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase );

                while( ( line = reader.ReadLine() ) != null )
                {
                    if( !emptyLineRegex.Match( line ).Success )
                    {
                        Match match = sectionRegex.Match( line );
                        if( match.Success )
                        {
                            mCurrentLine = String.Empty;
                            // The section name is the whole trimmed line in lower case, brackets
                            // included; for example '  [Fonts] ' becomes '[fonts]'.
                            mCurrentSection = line.Trim().ToLower();
                            // Fires before the section is added to the list, with CurrentLine
                            // already reset to empty.
                            if( NewSection != null ) NewSection( this, new EventArgs() );
                            isnew = sections.Contains( mCurrentSection );
                            if( !isnew )
                                sections.Add( mCurrentSection );
                        }
                        else
                        {
                            mCurrentLine = line.Trim();
                            if( NewLine != null ) NewLine( this, new EventArgs() );
                            // Lines before the first header are dropped, because no stored section
                            // name can be empty: every header line begins with '['.
                            if( !isnew && sections.Contains( mCurrentSection ) )
                                sections[ mCurrentSection ].Lines.Add( mCurrentLine );
                        }
                    }
                }
            }
            finally
            {
                if( reader != null ) reader.Close();
            }

            return sections;
        }
    }

    internal class IniSections : System.Collections.IEnumerable
    {
        /// <summary>
        /// Holds the sections in the order their headers first appear. Lookups scan this list with
        /// a case-sensitive comparison, so a caller must pass names in lower case to match what
        /// Read stores.
        /// </summary>
        private System.Collections.ArrayList mSections = new System.Collections.ArrayList();

        internal IniSections()
        {
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mSections.GetEnumerator();
        }

        #endregion

        internal void Add( string name )
        {
            mSections.Add( new IniSection( name ) );
        }

        internal bool Contains( string name )
        {
            foreach( IniSection section in mSections )
                if( section.Name.Equals( name ) )
                    return true;
            return false;
        }

        internal IniSection this[ string name ]
        {
            get
            {
                foreach( IniSection section in mSections )
                    if( section.Name.Equals( name ) )
                        return section;
                // Returns null when no section has the name.
                return null;
            }
        }
    }

    internal class IniSection
    {
        private string mSectionName;
        private StringCollection mSectionLines = new StringCollection();

        internal IniSection( string name )
        {
            mSectionName = name;
        }

        internal String Name
        {
            get { return mSectionName; }
        }

        internal StringCollection Lines
        {
            get { return mSectionLines; }
        }
    }
}
