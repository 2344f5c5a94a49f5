/*
 * Memoizes a method's return value in the memory cache. The cache key joins the target type's full
 * name, the method name and the parameters with dots, so a call M("a","b") on type Ns.T uses the
 * key "Ns.T.M.a.b".
 */
using ArxOne.MrAdvice.Advice;
using QUAVADOR.DotNetUtils.Cache;
using System;
using System.Linq;
namespace QUAVADOR.RALVANO.Common
{
	internal class CacheAspect : Attribute, IMethodAdvice
	{
		public void Advise(MethodAdviceContext context)
		{
			// 组织key
			string key = string.Format("{0}.{1}.{2}", context.TargetType.FullName, context.TargetMethod.Name, string.Join(".", context.Parameters.Cast<string>()));

			// The real method runs only when the key misses. Its return value is kept for 12 hours
			// 30 minutes, and a hit replaces the return value without calling the method.
			object result = MemoryCacheHelper.GetCacheItem<object>(key, () =>
			{
				// 调用实际的方法
				context.Proceed();
				return context.ReturnValue;
			}, new TimeSpan(12, 30, 0), null);

			// 替换返回值
			context.ReturnValue = result;
		}
	}
}
