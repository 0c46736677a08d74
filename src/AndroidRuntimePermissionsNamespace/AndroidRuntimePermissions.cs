using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace AndroidRuntimePermissionsNamespace // Wrapped in a namespace to prevent conflicts with users' classes (class names "PermissionCallback" and "MainThreadDispatcher" could be way too common)
{
	public class PermissionCallback : AndroidJavaProxy
	{
		private object threadLock; // Used to prevent missing/late callbacks before AreThereUngrantedPermissions function returns

		public string Result { get; private set; }

		public PermissionCallback( object threadLock ) : base( "com.yasirkula.unity.RuntimePermissionsReceiver" )
		{
			Result = null;
			this.threadLock = threadLock;
		}

		// Callback method from Java plugin
		public void OnPermissionResult( string result )
		{
			// Result is stored before pulsing so the waiting thread sees it when it wakes.
			Result = result;

			// Monitor.Pulse must be called while holding the lock; it only wakes a thread already
			// waiting on it.
			lock( threadLock )
			{
				Monitor.Pulse( threadLock );
			}
		}
	}
	
	public class PermissionCallbackAsync : AndroidJavaProxy
	{
		private string result;

		private string[] permissions;
		private AndroidRuntimePermissions.PermissionResultMultiple callback;
			
		public PermissionCallbackAsync( string[] permissions, AndroidRuntimePermissions.PermissionResultMultiple callback ) : base( "com.yasirkula.unity.RuntimePermissionsReceiver" )
		{
			result = null;

			this.permissions = permissions;
			this.callback = callback;

			// Made here, on the main thread: the result arrives on another thread, where no object can be made
			MainThreadDispatcher.Initialize();
		}

		public void OnPermissionResult( string result )
		{
			this.result = result;
			
			// Callbacks arrive on a new thread but we need code to execute on main thread, that's why the callback is executed in the next Update call
			MainThreadDispatcher.ExecuteOnMainThread( ExecuteCallback );
		}

		private void ExecuteCallback()
		{
			if( callback != null )
			{
				callback( permissions, AndroidRuntimePermissions.ProcessPermissionRequest( permissions, result ) );
				// Cleared after the first call so a repeated result from Java cannot invoke the
				// callback twice.
				callback = null;
			}
		}
	}

	public class MainThreadDispatcher : MonoBehaviour
	{
		private static MainThreadDispatcher m_instance;
		private static readonly List<Action> pending = new List<Action>(); // Handed over from other threads, started in Update
		private static MainThreadDispatcher Instance
		{
			get
			{
				// Unity's overloaded null check also recreates the dispatcher if its GameObject
				// was destroyed.
				if( m_instance == null )
				{
					GameObject go = new GameObject( "MainThreadDispatcher" );
					m_instance = go.AddComponent<MainThreadDispatcher>();
					DontDestroyOnLoad( go );
				}

				return m_instance;
			}
		}

		// Makes the dispatcher, if there is none, on the calling thread, which must be the main one; Update hands the actions over
		public static void Initialize()
		{
			Instance.enabled = true;
		}

		// Executes given function on the main thread
		public static void ExecuteOnMainThread( Action functionToExecute )
		{
			// No need to queue actions if there is no action to begin with
			if( functionToExecute != null )
			{
				lock( pending )
				{
					pending.Add( functionToExecute );
				}
			}
		}

		private void Update()
		{
			lock( pending )
			{
				pending.ForEach( action => StartCoroutine( ExecuteOnMainThreadCoroutine( action ) ) );
				pending.Clear();
			}
		}

		// Executes given function on the main thread after a yield
		private static IEnumerator ExecuteOnMainThreadCoroutine( Action functionToExecute )
		{
			// Waiting one frame runs the action in a later coroutine step instead of inside
			// StartCoroutine.
			yield return null;

			functionToExecute();
		}
	}
}
