/*
 * Gives each subclass T one lazily created instance, built by reflection through T's non-public
 * parameterless constructor. Instance never calls Create, so any setup in an override runs only
 * when something calls it separately.
 */
using System;
using System.Reflection;


namespace XFramework
{
	public abstract class XSingleton<T> where T :XSingleton<T>
	{
		protected static T instance = null;
		
		protected XSingleton(){
		}
		
		public virtual void Create (){}

		public static bool isActive = false;
		
		public static T Instance{
			
			get{
				if(XSingleton<T>.instance == null)
				{
					// Finds only non-public instance constructors; a public constructor is not
					// found here.
					ConstructorInfo[] ctors = typeof(T).GetConstructors(
						BindingFlags.NonPublic | BindingFlags.Instance);
					
					ConstructorInfo ctor = Array.Find(ctors,
					                                  c => c.GetParameters().Length == 0);
					
					// Throws when T has no non-public parameterless constructor.
					if (null == ctor) {
						throw new Exception("Non-public ctor() not found!");
					}
					
					XSingleton<T>.instance = ctor.Invoke(null) as T;
					// The static field is separate for each T, and it is set when that T's
					// instance is first built.
					XSingleton<T>.isActive = true;
				}
				return XSingleton<T>.instance;
			}
		}
	}
}
