/*
 * Hands out one lazily created instance of T at three scopes: process-wide in a static field, per
 * user session in the VWG session store, and per current context in the context's items, each
 * stored under the closed generic type's full name. Every getter checks, then locks the shared
 * sync object and checks again before creating the instance with Activator.
 */
using System;
using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Forms;

namespace BRISANEX.Base.Common
{
	public class Singleton<T> where T : class , new()
	{
		
		private static string Key
		{
			get
			{
				return typeof(Singleton<T>).FullName;
			}
		}
		/// <summary>
		/// Static fields exist once per closed type T, so this one lock is shared by all three
		/// scopes of the same T but not across types.
		/// </summary>
		private static readonly object _syncroot = new object();
		

		private static T _defaultInstance;

		private static T SessionValue
		{
			get
			{
				return (T)VWGContext.Current.Session[Singleton<T>.Key];
			}
			set
			{
				VWGContext.Current.Session[Singleton<T>.Key] = value;
			}
		}
		private static T ContextValue
		{
			get
			{
				return (T)VWGContext.Current[Singleton<T>.Key];
			}
			set
			{
				VWGContext.Current[Singleton<T>.Key] =  value;
			}
		}

		public static T Global
		{
			
			get
			{
				if (Singleton<T>._defaultInstance == null)
				{
					lock (Singleton<T>._syncroot)
					{
						if (Singleton<T>._defaultInstance == null)
						{
							Singleton<T>._defaultInstance = Activator.CreateInstance<T>();
						}
					}
				}
				return Singleton<T>._defaultInstance;
			}
			
		}

		
		public static T Session
		{
			
			get
			{
				T t = Singleton<T>.SessionValue;
				if (t == null)
				{
					lock (Singleton<T>._syncroot)
					{
						t = Singleton<T>.SessionValue;
						if (t == null)
						{
							// Assigning t inside the store call makes the returned object the one
							// just stored.
							Singleton<T>.SessionValue = (t = Activator.CreateInstance<T>());
						}
					}
				}
				return t;
			}
			

		}

		public static T Context
		{
			
			get
			{
				T t = Singleton<T>.ContextValue;
				if (t == null)
				{
					lock (Singleton<T>._syncroot)
					{
						t = Singleton<T>.ContextValue;
						if (t == null)
						{
							Singleton<T>.ContextValue = (t = Activator.CreateInstance<T>());
						}
					}
				}
				return t;
			}
			
		}

	}
}
