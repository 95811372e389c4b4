/*
 * Holds one SHA-256 hash string in a class marked serializable; the value stays null until set,
 * and the setter accepts any string unchecked.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class HashValues
    {
        private string m_SHA256 = null;

        public string SHA256
        {
            get
            {
                return this.m_SHA256;
            }
            set
            {
                this.m_SHA256 = value;
            }
        }
    }
}
