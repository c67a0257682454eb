// Stand-in for Unity's web requests (UnityEngine.Networking), which send a real GET through
// HttpClient, and for its Android bridge (UnityEngine), which has no Android device here: each of
// its calls throws PlatformNotSupportedException.
using System;
using System.Net.Http;

namespace UnityEngine {

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; private set; }
		public event Action<AsyncOperation> completed;

		internal void Done() {
			isDone = true;
			completed?.Invoke(this);
		}
	}

	public class AndroidJavaObject {
		internal static Exception NoDevice() => new PlatformNotSupportedException("no Android device here");
		public AndroidJavaObject(string className, params object[] args) => throw NoDevice();
		public T Get<T>(string fieldName) => throw NoDevice();
		public T Call<T>(string methodName, params object[] args) => throw NoDevice();
		public IntPtr GetRawObject() => throw NoDevice();
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) => throw NoDevice();
		public T CallStatic<T>(string methodName, params object[] args) => throw NoDevice();
	}

	public static class AndroidJNIHelper {
		public static T ConvertFromJNIArray<T>(IntPtr array) => throw AndroidJavaObject.NoDevice();
	}
}

namespace UnityEngine.Networking {

	public class UnityWebRequest {
		public string url;
		public string method = "GET";
		public DownloadHandler downloadHandler;
		readonly HttpClient client = new HttpClient();

		// Sends a GET, whatever the method; a failed request leaves the data null.
		public UnityWebRequestAsyncOperation SendWebRequest() {
			UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
			client.GetByteArrayAsync(url).ContinueWith(task => {
				if (task.IsCompletedSuccessfully && downloadHandler != null) downloadHandler.data = task.Result;
				operation.Done();
			});
			return operation;
		}

		// Cancels the request if it is still under way.
		public void Dispose() => client.Dispose();
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class DownloadHandler {
		public byte[] data { get; internal set; }
	}

	public class DownloadHandlerBuffer : DownloadHandler { }
}
