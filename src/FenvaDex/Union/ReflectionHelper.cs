/*
 * Looks up a type by name at run time and invokes one parameterless method on it, reporting the
 * outcome through an optional bool action instead of throwing. Type.GetType needs an
 * assembly-qualified name unless the type lives in the calling assembly or mscorlib. A missing
 * type, a missing member or any exception all end in false.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace FenvaDex.Union
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// className must derive directly from a generic base such as Singeton&lt;T&gt;, because
        /// the singleton property is looked up on BaseType rather than on the class itself. For
        /// example, a class Foo : Singeton&lt;Foo&gt; yields Instance from Singeton&lt;Foo&gt;.
        /// GetValue(null) reads it as a static property, and methodName must be a public method
        /// with no parameters.
        /// </summary>
        public static void InvokeSingletonMethod(string className, string methodName
            ,string  singletonFieldName = "Instance", Action<bool> invokeResult = null)
        {
            try
            {
                var mType =  Type.GetType(className);
                if (mType!=null&&mType.BaseType!=null)
                { 
                    var instanceField = mType.BaseType.GetProperty(singletonFieldName);
                    if (instanceField!=null)
                    {
                        var instance = instanceField.GetValue(null);
                        var method = mType.GetMethod(methodName);
                        if (method!=null)
                        {
                            method.Invoke(instance,null);
                            if (invokeResult!=null)
                            {
                                invokeResult(true);
                                
                            }else
                            {
                                Log.D("invokeResult is null  and invoke success...");
                            }
                            return;
                          
                        }
                    }
                }
                if (invokeResult!=null)
                {
                    invokeResult(false);
                }else
                {
                    Log.D("invokeResult is null and invoke fail...");
                }

            }
            catch (Exception e)
            {
                if (invokeResult!=null)
                {
                    invokeResult(false);
                }else
                {
                    Log.D("invokeResult is null and invoke fail...");
                }
            }
        }

        
       /// <summary>
       /// Only non-public static methods match, and the name is compared without regard to case, so
       /// a public static method of the same name is not found and the result is false.
       /// </summary>
       public static void InvokeStaticMethod(string className,string methodName,Action<bool> invokeResult = null) 
       {
           try
           {
               var mType = System.Type.GetType(className);
               if (mType != null)
               {
                   MethodInfo method = mType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.IgnoreCase);
                   if (method != null)
                   {
                       // The arguments are null, so a method that takes parameters throws here and
                       // the catch reports false.
                       method.Invoke(null, null);
                       if (invokeResult!=null)
                       {
                           invokeResult(true);
                       }else
                       {
                           Log.D("invokeResult is null  and invoke success...");
                       }
                       return;
                     
                   }
               }
               if (invokeResult!=null)
               {
                   invokeResult(false);
               }else
               {
                   Log.D("invokeResult is null and invoke fail...");
               }
           }
           catch (Exception e)
           {
               if (invokeResult!=null)
               {
                   invokeResult(false);
               }else
               {
                   Log.D("invokeResult is null and invoke fail...");
               }
           }
        }
    }
}
