/*
 * A string-keyed error message store whose AddErrorMessage keeps the first message for each key
 * and silently ignores any later ones.
 */
using System;
using System.Collections.Generic;

namespace Fenvalor.Application.RWAdmin.Common
{
    [Serializable]
    public class ErrorDictionary : Dictionary<string, string>
    {
        public void AddErrorMessage(string key, string msg)
        {
            if (!ContainsKey(key))
            {
                this.Add(key, msg);
            }
        }
    }
}
