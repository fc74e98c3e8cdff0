/*
 * Caches .NET Remoting proxies per URL in a synchronized Hashtable, so repeated calls for one URL
 * return the same proxy object.
 */
using System;
using System.Collections; 

namespace BraraVik
{
    /// <summary>
    /// 客户端获取服务端Remote对象
    /// </summary>
    public class RemotingClientHelper
    {
        static Hashtable _RemotingList = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 获取服务端Remote对象
        /// </summary>
        public static T GetRemotingInterface<T>(string url) 
        {
            object robj = _RemotingList[url];

            // The lookup and the store are separate steps, so concurrent first calls for one URL
            // can each create a proxy; the last one stored is kept.
            if (robj == null) 
            {
                robj = Activator.GetObject(typeof(T), url);
                _RemotingList[url] = robj;
            }

            return (T)robj;
        }
    }
}
