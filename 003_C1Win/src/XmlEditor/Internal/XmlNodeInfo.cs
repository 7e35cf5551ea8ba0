/*
 * Holds character offsets for a node within some text: Start and End bound the whole node,
 * StartContent and EndContent the content between its tags. With Start 10, StartContent 15,
 * EndContent 20 and End 26, position 12 is inside the open tag and 22 inside the close tag, and
 * all bounds are inclusive.
 */
namespace C1.Win.XmlEditor.Internal
{
    internal class XmlNodeInfo
    {
        public long Start
        {
            get { return start; }
            set { start = value; }
        }

        public long End
        {
            get { return end; }
            set { end = value; }
        }

        public long StartContent
        {
            get { return contentStart; }
            set { contentStart = value; }
        }

        public long EndContent
        {
            get { return contentEnd; }
            set { contentEnd = value; }
        }

        public long Length
        {
            get { return end - start; }
        }

        public long LengthContent
        {
            get { return contentEnd - contentStart; }
        }

        public bool Contain(long value)
        {
            return (value >= start && value <= end);
        }

        public bool InsideOpenTag(long value)
        {
            return (start < contentStart && value >= start && value <= contentStart);
        }

        public bool InsideCloseTag(long value)
        {
            return (contentEnd < end && value >= contentEnd && value <= end);
        }

        public bool IsValid
        {
            get { return start >= 0 && end >= start; }
        }

        private long start;
        private long end;
        /// <summary>
        /// These extreme defaults keep InsideOpenTag and InsideCloseTag false until the content
        /// bounds are set.
        /// </summary>
        private long contentStart = long.MinValue;
        private long contentEnd = long.MaxValue;
    }
}
