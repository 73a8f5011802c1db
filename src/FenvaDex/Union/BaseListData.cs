/*
 * Shared base of the menu list entries: the id of the entry.
 */
using System;

namespace FenvaDex.Union
{
    [Serializable]
    public class BaseListData
    {
        public string NameId;
    }
}
