/*
 * Reflection helpers that test a type's inheritance and collect derived types from assemblies.
 * IsBaseType is the common test, and the single-assembly GetSubTypes filters with it. The
 * multi-assembly GetSubTypes uses its own direct-base rule.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace WelraTec.SystemExtensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// 判断类型是否是指定泛型类型的超类，这里Type是实际类型，而generic是超类，generic必须是泛型类型
        /// </summary>
        /// <param name="type"></param>
        /// <param name="generic"></param>
        /// <returns></returns>
        public static bool IsGenericType(this Type type,Type generic)
        {
            // generic must be an open definition such as typeof(List<>), since it is compared with
            // GetGenericTypeDefinition results. Only the class chain is searched, not interfaces.
            var genericType = generic;
            //如果类型实现了泛型，例如:TTT<int> : BC<int> , 则TTT<int>完美匹配BC<int>
            if (type.IsGenericType && type.GetGenericTypeDefinition() == genericType)
                return true;

            //如果类型没有实现泛型，例如:TTT<> : BC<int> , 则TTT<>需要依次匹配BC<int>的父类。
            var typeObj = typeof(object);
            for (Type tmp = type.BaseType; tmp != typeObj && tmp != null; tmp = tmp.BaseType)
            {
                if (tmp.IsGenericType && tmp.GetGenericTypeDefinition() == genericType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断类型是否是指定类型的超类,type是实际类型，而baseType是超类。
        /// A->B->C
        /// 如果A,B,C都同是一个baseType类型
        /// typeof(A).IsBaseType(baseType)//true
        /// typeof(B).IsBaseType(baseType)//true
        /// </summary>
        /// <param name="type"></param>
        /// <param name="baseType"></param>
        /// <returns></returns>
        public static bool IsBaseType(this Type type, Type baseType)
        {
            try
            {
                var typeObj = typeof(object);
                for (var tmp = type; tmp != typeObj && tmp != null; tmp = tmp.BaseType)
                {
                    // Once baseType is assignable from the starting type, the first pass returns
                    // true, so interfaces count as well. typeof(object) and a null type skip the
                    // loop and give false.
                    if (baseType.IsAssignableFrom(tmp))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                // A null baseType throws inside the loop and is reported as false.
                return false;
            }
        }

        /// <summary>
        /// 指定类型的所有子类型
        /// </summary>
        /// <param name="baseType">超类</param>
        /// <param name="assembly">要搜索的程序集</param>
        /// <returns></returns>
        public static List<Type> GetSubTypes(this Type baseType,Assembly assembly)
        {
            var types = new List<Type>();
            // Exceptions from GetTypes are not caught here.
            var typeArray = assembly.GetTypes();
            foreach (var type in typeArray)
            {
                // Non-public types are skipped, and baseType itself is included when it is public
                // and declared in the assembly.
                if (type.IsPublic && IsBaseType(type, baseType))
                {
                    types.Add(type);
                }
            }
            return types;
        }

        /// <summary>
        /// 搜索所有程序集内的此指定的超类的子类型
        /// </summary>
        /// <param name="baseType">要搜索的类型</param>
        /// <param name="assemblies">要搜索的程序集集合</param>
        /// <returns></returns>
        public static List<Type> GetSubTypes(this Type baseType, List<Assembly> assemblies)
        {
            var types = new List<Type>();
            foreach (var assembly in assemblies)
            {
                var typeArray = assembly.GetTypes();
                foreach (var type in typeArray)
                {
                    // Unlike the single-assembly overload, this needs baseType as a direct base
                    // somewhere in the chain: for C : B : A with baseType A, B and C are added but
                    // A is not. Interfaces do not match, non-public types are included, and an
                    // assembly listed twice adds its types twice.
                    for (var tmp = type; tmp != null && tmp != typeof(object); tmp = tmp.BaseType)
                    {
                        // A scanned type is added once when it or one of its ancestors has baseType
                        // as direct base.
                        if (tmp.BaseType == baseType)
                        {
                            types.Add(type);
                            break;
                        }
                    }
                }
            }
            return types;
        }

        /// <summary>
        /// 判断指定类型是否是系统基本类型
        /// </summary>
        /// <param name="type">指定类型</param>
        /// <returns></returns>
        public static bool IsSystemBasicType(this Type type)
        {
            //基本类型、枚举类型、字符串类型
            if (type.IsPrimitive || type.IsEnum ||  type == typeof(string) )
            {
                // decimal, DateTime and Guid are not primitive, so they give false; enums and
                // string give true.
                return true;
            }
            return false;
        }
 
    }
}
