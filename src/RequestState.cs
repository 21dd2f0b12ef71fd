using UnityEngine;
using System.Net;
using System.IO;

/// <summary>
/// Carries one web request and its response stream through an asynchronous callback; tag identifies
/// the call.
/// </summary>
public class RequestState {
	public string tag;
	public WebRequest request;
	public WebResponse response;
	
	// The following is the response data.
	public Stream responseStream;
	
	public RequestState() {
		tag = string.Empty;
		request = null;
	}
}
