/*
 * Turns web server replies into user prompts. DisplayResponse switches on the HTTP status: a 401
 * carrying the clock-window text, or a 400, 404 or 422 carrying an invalid token message, opens a
 * specific prompt, the latter with a soft logout callback. A 500 shows the error text for the
 * process last set through SetProcess, or a generic busy message. Other codes show nothing.
 */
using UnityEngine;

public class ServerNotificationManager : MonoBehaviour 
{
	private static ServerProcess m_currentProcess = ServerProcess.PROCESS_INVALID;

	/// <summary>
	/// Indexed by ServerProcess value, so its order must follow the enum: PROCESS_LOGIN is 4 and
	/// selects the login text, and PROCESS_UPLOAD_USER_DATA is 9, the last entry.
	/// </summary>
	private static string[] m_processErrorMessages = {
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		"Login failed! \n Please try again later.",
		string.Empty,
		string.Empty,
		string.Empty,
		"Download failed! \n Please try again later.",
		"Upload failed! \n Please try again later.",
	};

	public static void SetProcess(ServerProcess p_process)
	{
		m_currentProcess = p_process;
	}

	public enum HTTPStatusCode 
	{
		RESPONSE_OK = 200,
		RESPONSE_BAD_REQUEST = 400,
		RESPONSE_UNAUTHORIZED = 401,
		RESPONSE_NOT_FOUND = 404,
		RESPONSE_UNPROCESSABLE_ENTITY = 422,
		RESPONSE_INTERNAL_SERVER_ERROR = 500,
	}

	public enum ServerProcess
	{
		PROCESS_INVALID = -1,						// Error!
        PROCESS_EVENT_CHALLENGE,
        PROCESS_CHECK_APP_VERSION,
		PROCESS_CHECK_GAME_DATA_VERSION,
		PROCESS_DOWNLOAD_GAME_DATA,
		PROCESS_LOGIN,
        PROCESS_GIFTING,
        PROCESS_CLAIM_GIFT,
        PROCESS_CHECK_PROGRESS,
		PROCESS_DOWNLOAD_USER_DATA,
		PROCESS_UPLOAD_USER_DATA,
	}

    /// <summary>
    /// Display response from the web server.
    /// </summary>
	public static void DisplayResponse(int p_statusCode, string p_response)
	{
		switch((HTTPStatusCode)p_statusCode)
		{
		case HTTPStatusCode.RESPONSE_OK:
			break;

		case HTTPStatusCode.RESPONSE_UNAUTHORIZED:
			if(!string.IsNullOrEmpty(p_response))
			{
				LitJson.JsonData json = LitJson.JsonMapper.ToObject(p_response);

				// Compares the first element of the parsed body to the server's fixed text for a
				// request whose time falls outside the allowed window.
				if(json[0].ToString() == "request is outside the required time window of 1440 minutes")
				{
					BaseCanvas<PromptOverlay>.Instance.Open("Server Clock", "Your device clock does not match with the servers, please make the corrections and try again.");
				}
			}
			break;

		case HTTPStatusCode.RESPONSE_INTERNAL_SERVER_ERROR:
			// The invalid process, and any value past the end of the message table, fall back to
			// the generic text.
			if(m_currentProcess != ServerProcess.PROCESS_INVALID && (int)m_currentProcess < m_processErrorMessages.Length)
			{
				DisplayError(m_processErrorMessages[(int)m_currentProcess]);
			}
			else
			{
				DisplayError("Server is busy. Please try again later.");
			}
			break;

		case HTTPStatusCode.RESPONSE_BAD_REQUEST:
		case HTTPStatusCode.RESPONSE_NOT_FOUND:
		case HTTPStatusCode.RESPONSE_UNPROCESSABLE_ENTITY:
			if(!string.IsNullOrEmpty(p_response))
			{
				LitJson.JsonData json = LitJson.JsonMapper.ToObject(p_response);

                if (json.Keys.Contains("message"))
                {
                    if (json["message"].ToString() == "invalid token")
                    {
                        // SoftLogout is handed to the prompt, and it calls
                        // CYVERAServer.SoftLogout.
                        BaseCanvas<PromptOverlay>.Instance.Open("Server", "You have been logged out because you logged in on a different device. Please login again.", SoftLogout);
                    }
                }
			}
			break;
		}
	}

	// <summary>
	// Time out the request made to the web server.
	// </summary>
	public static void RequestTimedOut()
	{
		DisplayError("Request timed out. Please check your internet connection");
	}

	private static void SoftLogout()
	{
		CYVERAServer.SoftLogout();
	}

    public static void DisplayError(string p_message, System.Action p_callback = null)
    {
        BaseCanvas<PromptOverlay>.Instance.Open("Server", p_message);
    }
}
