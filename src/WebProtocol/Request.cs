/*
 * Base for server requests. A subclass overrides GetURL for its endpoint, GetRequestData for its
 * form fields and GetResponseInstance for the reply object that parses the answer.
 */
using System;
using System.Collections;
using UnityEngine;

namespace WebProtocol
{
    public class Request
    {
        public Request() { }

        public virtual Hashtable GetRequestData()
        {
            Hashtable retValue = new Hashtable();
            // Without an override, the request data holds a single entry whose key and value are
            // both empty strings.
            retValue.Add(string.Empty, string.Empty);
            return retValue;
        }

        public virtual string GetURL()
        {
            return null;
        }

        public virtual object GetResponseInstance()
        {
            return null;
        }
    
        /// <summary>
        /// Removes every single quote, double quote and backslash, so "a'b\"c" becomes "abc".
        /// </summary>
        protected string FilterData(string data)
        {
            string[] args = {"'", "\"", @"\"}; 
            for (int i = 0; i < args.Length; i++)
                data = data.Replace(args[i], string.Empty);

            return data;
        }
    }
}
