// Stand-in for the engine's HTTP client: requests go only to the game server stand-in on this machine
// ($GAME_SERVER_URL, default http://127.0.0.1:18080); with none listening they fail with a ConnectionException.
using System;
using System.Net.Http;

namespace kairo.unity.io
{
	public class ConnectionException : Exception
	{
		private readonly int status_;

		public ConnectionException(string message, int status) : base(message)
		{
			status_ = status;
		}

		public int GetStatus()
		{
			return status_;
		}
	}

	public class Http
	{
		// error code 0: none; 1: the server could not be reached; 2: the server answered an error (text in GetErrorText).
		private static int errorCode_;
		private static string errorText_;
		private static string errorUrl_;
		private static HttpClient client_;

		public static string GetServerUrl()
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			return string.IsNullOrEmpty(url) ? "http://127.0.0.1:18080" : url.TrimEnd('/');
		}

		// the address the code names, moved to the server stand-in: only its path and query are kept.
		public static string Localize(string url)
		{
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return GetServerUrl() + uri.PathAndQuery;
			}
			return GetServerUrl() + "/" + url.TrimStart('/');
		}

		public static byte[] Connect(string url, byte[] data, bool post)
		{
			errorCode_ = 0;
			errorText_ = null;
			errorUrl_ = null;
			if (client_ == null)
			{
				client_ = new HttpClient();
				client_.Timeout = TimeSpan.FromSeconds(10);
			}
			string target = Localize(url);
			HttpResponseMessage res;
			try
			{
				if (post)
				{
					res = client_.PostAsync(target, new ByteArrayContent(data != null ? data : new byte[0])).GetAwaiter().GetResult();
				}
				else
				{
					res = client_.GetAsync(target).GetAwaiter().GetResult();
				}
			}
			catch (Exception e)
			{
				errorCode_ = 1;
				errorUrl_ = url;
				throw new ConnectionException("connection failed: " + e.Message, -1);
			}
			byte[] body = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
			if (!res.IsSuccessStatusCode)
			{
				errorCode_ = 2;
				errorUrl_ = url;
				errorText_ = System.Text.Encoding.UTF8.GetString(body);
				throw new ConnectionException("server error", (int)res.StatusCode);
			}
			return body;
		}

		// records a failure of a service that has no server here.
		public static void SetError(int code, string text, string url)
		{
			errorCode_ = code;
			errorText_ = text;
			errorUrl_ = url;
		}

		public static void Interrupt()
		{
			if (client_ != null)
			{
				client_.CancelPendingRequests();
			}
		}

		public static int GetErrorCode()
		{
			return errorCode_;
		}

		public static string GetErrorText()
		{
			return errorText_;
		}

		public static string GetErrorUrl()
		{
			return errorUrl_;
		}

		// reads and clears the error.
		public static int PopErrorCode()
		{
			int code = errorCode_;
			errorCode_ = 0;
			return code;
		}

		public static string PopErrorText()
		{
			string text = errorText_;
			errorText_ = null;
			return text;
		}
	}
}
