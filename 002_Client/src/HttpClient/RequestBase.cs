/*
 * Base for queued requests: it holds the target url and callback, and subclasses build the WWW
 * that performs the request. concatUrl joins a root and path pieces with single slashes.
 */
using System;
using System.Text;
using UnityEngine;

namespace HttpClient
{
    public abstract class RequestBase
    {
        public readonly string url;
        public readonly Action<IResponse> callback;

        public abstract WWW getProvider();

        protected RequestBase(string url, Action<IResponse> callback)
        {
            this.url = url;
            this.callback = callback;
        }

        public static string concatUrl(string url, params string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return url.Trim('/');
            }
            StringBuilder sb = new StringBuilder(url);
            if (!url.EndsWith("/"))
            {
                sb.Append("/");
            }
            foreach (string a in args)
            {
                string s = a.Trim('/', ' ');
                if (s.Length == 0)
                {
                    continue;
                }
                sb.Append(s);
                sb.Append("/");
            }
            string res = sb.ToString();
            return res.Trim('/');
        }
    }
}
