/*
 * Builds an encoding for a code page that writes each character it cannot encode as a decimal
 * numeric character reference, such as "&#233;" for U+00E9. GetEncoding clones the platform
 * encoding and attaches the fallback. When the encoder meets such a character, it asks
 * CreateFallbackBuffer for a buffer, calls Fallback once and drains the entity through
 * GetNextChar.
 */
using System;
using System.Text;

namespace C1.Win.Util
{
    #region NumberEntityEncoderFallback
    internal class NumberEntityEncoderFallback : EncoderFallback
    {
        internal static Encoding GetEncoding(int codePage)
        {
            Encoding enc = Encoding.GetEncoding(codePage);
            // Encoding.GetEncoding returns a read-only instance, and setting EncoderFallback on it
            // throws, so a writable clone is changed instead.
            enc = (Encoding)enc.Clone();
            enc.EncoderFallback = new NumberEntityEncoderFallback();
            return enc;
        }
        public override EncoderFallbackBuffer CreateFallbackBuffer()
        {
            return new NumberEntityEncoderFallbackBuffer();
        }

        /// <summary>
        /// 8 is the length of "&amp;#65535;", the longest entity for a single UTF-16 char.
        /// </summary>
        public override int MaxCharCount
        {
            get { return 8; }
        }
    }
    #endregion

    #region NumberEntityEncoderFallbackBuffer
    internal sealed class NumberEntityEncoderFallbackBuffer : EncoderFallbackBuffer
    {
        private string _str = String.Empty;
        /// <summary>
        /// Count of entity chars not yet handed out; -1 means none is pending.
        /// </summary>
        private int _fbCount = -1;
        private int _strIndex = -1;
        public override bool Fallback(char charUnknown, int index)
        {
            // A nonzero count means the previous entity has not been drained, so this throws.
            if (_fbCount >= 1)
            { throw new Exception("Recursive Fallback Exception"); }
            // A char of value 233 gives "&#233;", with a count of 6.
            _str = String.Format("&#{0};", (int)charUnknown);
            _fbCount = _str.Length;
            _strIndex = -1;
            // Always true, since the entity string is never empty.
            return (_fbCount != 0);
        }
        public override bool Fallback(char charUnknownHigh,
            char charUnknownLow, int index)
        {
            if (_fbCount >= 1)
            { throw new Exception("Recursive Fallback Exception"); }
            // A surrogate pair is combined into one code point and written as a single entity,
            // for example "&#128512;".
            _str = String.Format("&#{0};", Char.ConvertToUtf32(charUnknownHigh, charUnknownLow));
            _fbCount = _str.Length;
            _strIndex = -1;
            return (_fbCount != 0);
        }

        /// <summary>
        /// Decrements before reading. After "&amp;#233;", six calls return '&amp;', '#', '2', '3',
        /// '3' and ';'. The seventh returns '\0' with the count at -1, which tells the encoder the
        /// entity is done.
        /// </summary>
        public override char GetNextChar()
        {
            _fbCount--;
            _strIndex++;
            if (_fbCount >= 0)
                return _str[_strIndex];
            else
                return '\0';
        }

        /// <summary>
        /// Steps back one char only if at least one has been handed out.
        /// </summary>
        public override bool MovePrevious()
        {
            if ((_fbCount >= -1) && (_strIndex >= 0))
            {
                _strIndex--;
                _fbCount++;
                return true;
            } return false;
        }


        public override int Remaining
        {
            // Clamped so the -1 "none pending" state reports 0.
            get { if (_fbCount >= 0) return _fbCount; else return 0; }
        }
    }
    #endregion
}
