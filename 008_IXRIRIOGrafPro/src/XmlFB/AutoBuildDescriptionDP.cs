/*
 * Parses a description string of semicolon-separated name:value pairs into a table, then answers
 * lookups by name, ignoring case and surrounding spaces.
 */
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.XmlFB {
    public class AutoBuildDescriptionDP
    {
        protected Dictionary<string, string> m_Tab = new Dictionary<string, string>();
        public AutoBuildDescriptionDP(string strBuildDesc)
        {
            string[] cell = strBuildDesc.Split(new char[]{';'});
            for (int zei = 0; zei < cell.Length; zei++)
            {
                // A cell counts only if it has exactly one colon; " a : b" stores key "A" with the
                // untrimmed value " b", and a repeated key keeps its first value.
                string[] prop = cell[zei].Split(new char[]{':'});
                if (prop.Length == 2)
                {
                    string tmp = prop[0].Trim().ToUpper();
                    if (tmp.Length > 0 && !m_Tab.ContainsKey(tmp))
                        m_Tab.Add(tmp, prop[1]);
                }
            }
        }

        public string GetPropDP(string strName) 
        {
            // The name is normalised the same way as the keys, and an unknown name gives "" rather
            // than null.
            string tmp = strName.Trim().ToUpper();
            if (m_Tab.ContainsKey(tmp))
                return m_Tab[tmp];

            return "";
        }
    }
}
