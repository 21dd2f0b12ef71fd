using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Response
{
	public string message;
	public string tag;
	public int statusCode;
	public bool isSuccessful;
}

/// <summary>
/// Queues server responses and, one per frame, hands each to CYVERAServer and shows a prompt for
/// error codes.
/// </summary>
public class CYVERAResponseListener : MonoBehaviour
{
	public enum HTTPStatusCode
	{
		RESPONSE_ABORT = -1,
		RESPONSE_GENERIC_ERROR = 0,
		RESPONSE_OK = 200,					// The client's request was successfully processed
		RESPONSE_BAD_REQUEST = 400,			// The client's request had bad syntax or could not be fulfilled.
		RESPONSE_UNAUTHORIZED = 401,		// The required authentication credentials were missing from the request, or were invalid.
		RESPONSE_NOT_FOUND = 404,			// Either “object not found,” or “invalid endpoint”
		RESPONSE_UNPROCESSABLE_ENTITY = 422,// Validation errors
		RESPONSE_INTERNAL_SERVER_ERROR = 500, // Something is technically wrong on the server with the request.
		RESPONSE_SERVICE_UNAVAILABLE = 503	// Mosts snafu this like maintenance breaks.
	}

	

	/// <summary>
	/// Static, so AddResponse works from any caller, but the list only exists after Awake; adding
	/// before that throws.
	/// </summary>
	private static List<Response> m_responses;

	private void Awake()
	{
		m_responses = new List<Response>();
	}

	private void Update()
	{
		CheckResponse();
	}

	/// <summary>
	/// Responses are handled in the order they were added.
	/// </summary>
	public static void AddResponse(string p_message, string p_tag, int p_statusCode, bool p_bIsSuccessful)
	{
		Response response = new Response();
		response.message = p_message;
		response.tag = p_tag;
		response.statusCode = p_statusCode;
		response.isSuccessful = p_bIsSuccessful;

		m_responses.Add(response);
	}

	private static void CheckResponse()
	{
		if(m_responses.Count <= 0)
		{
			return;
		}

		Response currentResponse = m_responses[0];		// Don't delete the response immediately because connectionFailed/Success
                                                        // will be called after this
        CYVERAServer.RequestDone(m_responses[0].message, m_responses[0].tag, m_responses[0].isSuccessful);
        m_responses.RemoveAt(0);

        // Don't create any prompts when the modal is not able to be cached at the moment
        if(BaseCanvas<PromptOverlay>.Instance == null)
        {
            return;
        }

        Debug.Log("Status: " + (HTTPStatusCode)currentResponse.statusCode + " From IAP: " + CYVERAServer.IsRequestFromIAP);
		switch((HTTPStatusCode)currentResponse.statusCode)
		{
			case HTTPStatusCode.RESPONSE_ABORT:
				BaseCanvas<PromptOverlay>.Instance.Open("Connection Error", "Request timed out. Please check your internet connection", null);
				BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			case HTTPStatusCode.RESPONSE_GENERIC_ERROR:
				BaseCanvas<PromptOverlay>.Instance.Open("Connection Error", "Contact to servers has been lost. Please check your internet connection and try again later.", null);
				BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			case HTTPStatusCode.RESPONSE_OK:
				
				break;
			case HTTPStatusCode.RESPONSE_UNAUTHORIZED:
				if(string.IsNullOrEmpty(currentResponse.message) == false)
				{
					LitJson.JsonData response = LitJson.JsonMapper.ToObject(currentResponse.message);
					// The server's clock-window message is matched as exact text; any change in
					// wording falls through to the plain unauthorized prompt.
					if(response[0].ToString() == "request is outside the required time window of 1440 minutes")
					{
						BaseCanvas<PromptOverlay>.Instance.Open("Server Clock", "Your device clock does not match with the servers, please make the corrections and try again.", null);
						BaseCanvas<LoadingOverlay>.Instance.Close();
						return;
					}
				}
				BaseCanvas<PromptOverlay>.Instance.Open("Connection Error", "Unauthorized Request.", null);
				BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			case HTTPStatusCode.RESPONSE_BAD_REQUEST:
				BaseCanvas<PromptOverlay>.Instance.Open("Connection Error", "Unprocessable Entity.", null);
				BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			case HTTPStatusCode.RESPONSE_NOT_FOUND:
				BaseCanvas<PromptOverlay>.Instance.Open("Connection Error", "Unprocessable Entity.", null);
				BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			case HTTPStatusCode.RESPONSE_UNPROCESSABLE_ENTITY:
				if(string.IsNullOrEmpty(currentResponse.message) == false)
				{
					LitJson.JsonData data = LitJson.JsonMapper.ToObject(currentResponse.message);
					// Only an "invalid token" message means a login elsewhere; confirming the
					// prompt then calls SoftLogout.
					if(data.Keys.Contains("message") && data["message"].ToString() == "invalid token")
					{
						BaseCanvas<PromptOverlay>.Instance.Open("Server", "You have been logged out because you logged in on a different device. Please login again.", SoftLogout);
						BaseCanvas<LoadingOverlay>.Instance.Close();
						return;
					}
				}
				BaseCanvas<PromptOverlay>.Instance.Open("Connection Error", "Unprocessable Entity.", null);
				BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			case HTTPStatusCode.RESPONSE_INTERNAL_SERVER_ERROR:
				BaseCanvas<PromptOverlay>.Instance.Open("Connection Error", "Server is busy. Please try again later.", null);
				BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			case HTTPStatusCode.RESPONSE_SERVICE_UNAVAILABLE:
                // IAP requests get no maintenance prompt; the flag is cleared on every 503 so the
                // next request starts false.
                if(CYVERAServer.IsRequestFromIAP == false)
                {
                    BaseCanvas<PromptOverlay>.Instance.Open("Maintenance Break", "We are currently doing maintenance on the servers. Please try again later. Thank you!", null);
                    BaseCanvas<LoadingOverlay>.Instance.Close();
                }
                CYVERAServer.IsRequestFromIAP = false;
				break;
		}

	}

	private static void SoftLogout()
	{
		CYVERAServer.SoftLogout();
	}
} 
