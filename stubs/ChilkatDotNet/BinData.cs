// Stand-in for Chilkat .NET, written for this project: a block of bytes.

namespace Chilkat
{
    public class BinData
    {
        private byte[] m_data = new byte[0];

        public bool LoadBinary(byte[] data)
        {
            m_data = (byte[])data.Clone();
            return true;
        }

        public byte[] GetBinary()
        {
            return (byte[])m_data.Clone();
        }
    }
}
