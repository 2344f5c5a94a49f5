using System;
using System.Runtime.Caching;

namespace QUAVADOR.DotNetUtils.Cache
{
    public static class MemoryCacheHelper
    {
        static readonly object m_Lock = new object();

        /// <summary>
        /// The value cached under the key; on a miss, populate makes it and it is cached with the given
        /// sliding or absolute expiry (no expiry when both are null). A null value is not cached.
        /// </summary>
        public static T GetCacheItem<T>(string key, Func<T> populate, TimeSpan? slidingExpiration = null, DateTime? absoluteExpiration = null)
        {
            var cache = MemoryCache.Default;
            if (cache.Get(key) is T cached) return cached;
            lock (m_Lock)
            {
                if (cache.Get(key) is T again) return again;
                var value = populate();
                if (value != null)
                {
                    var policy = new CacheItemPolicy();
                    if (slidingExpiration.HasValue) policy.SlidingExpiration = slidingExpiration.Value;
                    else if (absoluteExpiration.HasValue) policy.AbsoluteExpiration = absoluteExpiration.Value;
                    cache.Set(key, value, policy);
                }
                return value;
            }
        }
    }
}
