// Stand-in for Chilkat .NET, written for this project: a point in time held in UTC.

using System;

namespace Chilkat
{
    public class CkDateTime
    {
        private readonly DateTime m_utc;

        internal CkDateTime(DateTime utc)
        {
            m_utc = DateTime.SpecifyKind(utc, DateTimeKind.Utc);
        }

        /// <summary>
        /// The time in local time when bLocal is true, else in UTC.
        /// </summary>
        public DateTime GetAsDateTime(bool bLocal)
        {
            return bLocal ? m_utc.ToLocalTime() : m_utc;
        }
    }
}
