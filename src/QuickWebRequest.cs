using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;


/// <summary>
/// Singleton reached through Instance. There are two paths. CreateWebRequest followed by
/// GetResponse shares m_request and works synchronously. CreateRequest builds its own request and
/// waits on allDone until the callback answers.
/// </summary>
public class QuickWebRequest
{
    public const string QUICK_POST = "POST";
    public const string QUICK_GET = "GET";
    public const string QUICK_DELETE = "DELETE";
    public const string QUICK_MATCH = "MATCH";
    public const int MAX_RETRIES = 5;

    WebRequest m_request;
    Stream m_dataStream;
    string m_status;
    Dictionary<string, string> m_dictHeaders;
    string m_strBaseURL;
    string m_strAPISecret;
    string m_strAPIKey;
    string m_strContentType;
    string m_strPayLoad;
    int m_iRetries;
    static QuickWebRequest instance = null;
    ServerStatus m_ServerStatus;
    /// <summary>
    /// Static, so every CreateRequest call waits on the same event.
    /// </summary>
    public static ManualResetEvent allDone = new ManualResetEvent(false);

    const int TIMEOUT = 30000;  // 30 seconds

    public string Status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_status = value;
        }
    }

    public static QuickWebRequest Instance
    {
        get
        {
            if (instance == null)
                instance = new QuickWebRequest();
            return instance;
        }
    }

    public void AddHeaders(string p_Key, string p_Val)
    {
        // The dictionary exists only after ClearHeaders. A repeated key throws ArgumentException.
        m_dictHeaders.Add(p_Key, p_Val);
    }

    /// <returns>Headers with attribute Key &amp; Val appended</returns>
    public Dictionary<string, string> GetHeaders()
    {
        return m_dictHeaders;
    }

    public void ClearHeaders()
    {
        // We need a new dictionary entry
        m_dictHeaders = new Dictionary<string, string>();
        m_dictHeaders.Clear();
    }

    /// <summary>
    /// Leaves Timeout and Method at WebRequest defaults and sends no headers.
    /// </summary>
    public void CreateWebRequest(string p_URL)
    {
        // Keep track of server status because we are about to create a new
        // web request!
        SetServerBusy();

        //Create a request
        m_request = WebRequest.Create(p_URL);
    }


    public void CreateWebRequest(string p_URL, string p_method)
    {
        // Keep track of server status because we are about to create a new
        // web request!
        SetServerBusy();

        //Create a request
        m_request = WebRequest.Create(p_URL);
        // Timeout value of 30 seconds
        m_request.Timeout = TIMEOUT;

        // Set a POST or GET
        if (p_method.Equals(QUICK_GET) || p_method.Equals(QUICK_POST) || 
            p_method.Equals(QUICK_MATCH) || p_method.Equals(QUICK_DELETE))
        {
            m_request.Method = p_method;
        }
        else
        {
            throw new Exception("Invalid Method Type!");
        }
    }

    /// <summary>
    /// A null p_dict throws. Headers.Add rejects restricted headers such as Content-Type with an
    /// ArgumentException; those go through properties.
    /// </summary>
    public void CreateWebRequest(string p_URL, string p_method, Dictionary<string, string> p_dict)
    {
        // Keep track of server status because we are about to create a new
        // web request!
        SetServerBusy();

        //Create a request
        m_request = WebRequest.Create(p_URL);
        // Timeout value of 30 seconds
        m_request.Timeout = TIMEOUT;

        //Add Headers
        foreach (KeyValuePair<string, string> pair in p_dict)
        {
            m_request.Headers.Add(pair.Key, pair.Value);
        }

        // Set a POST or GET
        if (p_method.Equals(QUICK_GET) || p_method.Equals(QUICK_POST) || p_method.Equals(QUICK_MATCH) || p_method.Equals(QUICK_DELETE))
        {
            m_request.Method = p_method;
        }
        else
        {
            throw new Exception("Invalid Method Type!");
        }
    }
    /// <summary>
    /// A body needs POST, MATCH or DELETE, because .NET refuses a request stream for GET. Method and
    /// ContentLength must be set before GetRequestStream.
    /// </summary>
    public void CreateWebRequest(string p_URL, string p_method, string p_data)
    {
        // Keep track of server status because we are about to create a new
        // web request!
        SetServerBusy();

        //Create a request
        m_request = WebRequest.Create(p_URL);
        // Timeout value of 30 seconds
        m_request.Timeout = TIMEOUT;

        // Set a POST or GET
        if (p_method.Equals(QUICK_GET) || p_method.Equals(QUICK_POST) || p_method.Equals(QUICK_MATCH) || p_method.Equals(QUICK_DELETE))
        {
            m_request.Method = p_method;
        }
        else
        {
            throw new Exception("Invalid Method Type!");
        }

        // The request stream takes a byte array, so convert our string
        byte[] byteArray = Encoding.UTF8.GetBytes(p_data);

        // m_strContentType stays null until SetContentType is called.
        m_request.ContentType = m_strContentType;
        // This is the UTF-8 byte count, not the character count: "héllo" is 5 characters but 6
        // bytes.
        m_request.ContentLength = byteArray.Length;

        // This line writes the POST data to the request stream
        // This is how we send the data 
        m_dataStream = m_request.GetRequestStream();
        // The body is sent now, but the reply is only read in GetResponse, which also clears the
        // busy status.
        m_dataStream.Write(byteArray, 0, byteArray.Length);
        m_dataStream.Close();
    }

    public void CreateWebRequest(string p_URL, string p_method, string p_data, Dictionary<string, string> p_dict)
    {
        // Keep track of server status because we are about to create a new
        // web request!
        SetServerBusy();

        //Create a request
        m_request = WebRequest.Create(p_URL);
        // Timeout value of 30 seconds
        m_request.Timeout = TIMEOUT;

        //Add Headers
        foreach (KeyValuePair<string,string> pair in p_dict)
        {
            m_request.Headers.Add(pair.Key, pair.Value);
        }

        // Set a POST or GET
        if (p_method.Equals(QUICK_GET) || p_method.Equals(QUICK_POST) || 
            p_method.Equals(QUICK_MATCH) || p_method.Equals(QUICK_DELETE))
        {
            m_request.Method = p_method;
        }
        else
        {
            throw new Exception("Invalid Method Type!");
        }

        // The request stream takes a byte array, so convert our string
        byte[] byteArray = Encoding.UTF8.GetBytes(p_data);

        m_request.ContentType = m_strContentType;
        m_request.ContentLength = byteArray.Length;

        // This line writes the POST data to the request stream
        // This is how we send the data 
        m_dataStream = m_request.GetRequestStream();
        m_dataStream.Write(byteArray, 0, byteArray.Length);
        m_dataStream.Close();
    }

    private static void TimeoutCallback(object state, bool p_bDidTimedOut)
    {
        if (p_bDidTimedOut)
        {
            WebRequest request = state as WebRequest;
            if (request != null)
                request.Abort();
        }
    }

    public void CreateRequest(string p_URL, string p_method, Dictionary<string,
        string> p_headers, string p_tag, string p_data = null)
    {
        // Uses a local request, leaving m_request and the server status untouched.
        WebRequest request = WebRequest.Create(p_URL);
        foreach (KeyValuePair<string, string> pair in p_headers)
        {
            request.Headers.Add(pair.Key, pair.Value);
        }

        // Set the method
        if (p_method.Equals(QUICK_GET) || p_method.Equals(QUICK_POST) || 
            p_method.Equals(QUICK_MATCH) || p_method.Equals(QUICK_DELETE))
        {
            request.Method = p_method;
        }
        else
        {
            throw new Exception("Invalid method type!");
        }

        // Optional Post DATA parameter
        if(!string.IsNullOrEmpty(p_data))
        {
            request.ContentType = m_strContentType;
            byte[] byteArray = Encoding.UTF8.GetBytes(p_data);
            request.ContentLength = byteArray.Length;
            try
            {
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
            }
            catch (WebException)
            {
                // A body write failure reports code 0 and returns without starting the request, so
                // nothing waits on allDone.
                CYVERAResponseListener.AddResponse("Generic Response", p_tag, 0, false);
                return;
            }
            
        }

        RequestState rs = new RequestState();
        rs.tag = p_tag;
        rs.request = request;

        // WebRequest.Timeout does not cover BeginGetResponse, so a thread-pool wait aborts the
        // request after TIMEOUT ms. The abort ends the wait through the callback's RequestCanceled
        // branch, which reports "Abort" with code -1.
        allDone.Reset();
        IAsyncResult result = request.BeginGetResponse(ResponseCallback, rs);

        // Setup Timeout callback
        ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, new
            WaitOrTimerCallback(TimeoutCallback), request, TIMEOUT, true);
        // Wait for the response to come back before we move on. This wait is
        // released as soon as the callback is called.
        allDone.WaitOne();

        if (rs.response != null)
        {
            rs.response.Close();
        }
    }
    /// <summary>
    /// Normally runs on a worker thread, not Unity's main thread, so listeners receive replies off
    /// the main thread.
    /// </summary>
    public void ResponseCallback(IAsyncResult p_asyncResult)
    {
        try
        {
            RequestState myRequestState = (RequestState)p_asyncResult.AsyncState;
            WebRequest myWebRequest = myRequestState.request;

            myRequestState.response = myWebRequest.EndGetResponse(p_asyncResult);

            Stream streamResponse = myRequestState.response.GetResponseStream();
            myRequestState.responseStream = streamResponse;

            StreamReader streamRead = new StreamReader(myRequestState.responseStream);

            string responseString = streamRead.ReadToEnd();

            // Handle the data!
            string tag = myRequestState.tag;
            int httpCode = 0;
            // The cast assumes an http or https URL. allDone is set before AddResponse runs, so
            // the waiting caller can resume before the listener has the reply.
            httpCode = (int)((HttpWebResponse)myRequestState.response).StatusCode;
            // Tell our waitOne to stop waiting
            allDone.Set();
            DUtil.Log("Response: " + responseString + " Status Code: " + httpCode);
            CYVERAResponseListener.AddResponse(responseString, tag, httpCode, true);

            streamResponse.Close();
            streamRead.Close();
            myRequestState.response.Close();
        }
        catch (WebException e)
        {
            // Status codes of 400 and above arrive as a WebException that still carries a
            // response. The body is still read and passed on with the success flag false.
            if (e.Response != null)
            {
                // Handle the data!
                RequestState myRequestState = (RequestState)p_asyncResult.AsyncState;

                Stream responseStream = e.Response.GetResponseStream();
                myRequestState.responseStream = responseStream;
                StreamReader streamRead = new StreamReader(responseStream);

                string responseString = streamRead.ReadToEnd();
                string tag = myRequestState.tag;
                int httpCode = 0;
                httpCode = (int)((HttpWebResponse)e.Response).StatusCode;
                // Tell our waitOne to stop waiting
                allDone.Set();
                CYVERAResponseListener.AddResponse(responseString, tag, httpCode, false);

                responseStream.Close();
                streamRead.Close();
                e.Response.Close();
                return;
            }
            // request was cancelled or timeout
            else if (e.Status == WebExceptionStatus.RequestCanceled)
            {
                RequestState myRequestState = (RequestState)p_asyncResult.AsyncState;
                string tag = myRequestState.tag;
                allDone.Set();
                CYVERAResponseListener.AddResponse("Abort", tag, -1, false);
            }
            else
            {
                // A failure with no response, such as DNS or connection failure, is reported with
                // code 0.
                RequestState myRequestState = (RequestState)p_asyncResult.AsyncState;
                string tag = myRequestState.tag;
                allDone.Set();
                CYVERAResponseListener.AddResponse("Generic Response", tag, 0, false);
            }
        }
        catch (Exception)
        {
            RequestState myRequestState = (RequestState)p_asyncResult.AsyncState;
            allDone.Set();
            CYVERAResponseListener.AddResponse("Generic Response", myRequestState.tag, 0, false);
        }
    }


    /// <summary>
    /// Marks the server idle before the blocking call, so the status reads IDLE while waiting. Only
    /// WebException is caught; other exceptions escape with the retry count unchanged.
    /// </summary>
    public bool GetResponse(out string p_response)
    {
        // We are about to retreive our response, the server should be
        // free to connect at this point.
        SetServerUnBusy();

        p_response = string.Empty;

        // Error handling
        try
        {
            //Get a response from the site
            WebResponse response = m_request.GetResponse();

            // HTTP code
            int httpCode = (int)((HttpWebResponse)response).StatusCode;
            Status = ((HttpWebResponse)response).StatusDescription;
            //Get the stream containing all content returned
            m_dataStream = response.GetResponseStream();

            //Open the stream with a StreamReader
            StreamReader reader = new StreamReader(m_dataStream);

            //Read the content fully up to the end
            string responseString = reader.ReadToEnd();
            ServerNotificationManager.DisplayResponse(httpCode, responseString);
            //Cleanup the streams and the response
            reader.Close();
            m_dataStream.Close();
            response.Close();

            p_response = responseString;
            m_iRetries = 0;
            return true;
        }
        catch (WebException e)
        {
            // A non-2xx status throws, so its body is read here. With no response, p_response
            // stays empty.
            if (e.Response != null)
            {
                int httpCode = (int)((HttpWebResponse)(e.Response)).StatusCode;
                m_dataStream = e.Response.GetResponseStream();
                StreamReader reader = new StreamReader(m_dataStream);
				string responseString = reader.ReadToEnd();
				ServerNotificationManager.DisplayResponse(httpCode, responseString);
                reader.Close();
                m_dataStream.Close();
                e.Response.Close();
                p_response = responseString;
            }

            // We had an error ! Increment our retries.
            m_iRetries++;

            // If we got here, error code has been thrown
            return false;
        }
    }
    /// <summary>
    /// Counts failed GetResponse calls since the last success or ResetRetries. CreateRequest never
    /// changes it.
    /// </summary>
    public int GetRetries()
    {
        return m_iRetries;
    }
    public void ResetRetries()
    {
        m_iRetries = 0;
    }

    public string GetAPIKey()
    {
        return m_strAPIKey;
    }

    public void SetAPIKey(string p_strKey)
    {
        m_strAPIKey = p_strKey;
    }

    public string GetAPISecret()
    {
        return m_strAPISecret;
    }

    public void SetAPISecret(string p_strSig)
    {
        m_strAPISecret = p_strSig;
    }

    public string GetBaseURL()
    {
        return m_strBaseURL;
    }

    public void SetBaseURL(string p_strURL)
    {
        m_strBaseURL = p_strURL;
    }

    public string GetContentType()
    {
        return m_strContentType;
    }

    public void SetContentType(string p_strCon)
    {
        m_strContentType = p_strCon;
    }

    /// <summary>
    /// Clears only the status; retries, headers and payload are kept.
    /// </summary>
    public void ForceReset()
    {
        m_ServerStatus = ServerStatus.IDLE;
    }

    public ServerStatus GetServerStatus()
    {
        return m_ServerStatus;
    }

    public void SetPayLoad(string p_strPayLoad, bool p_bOverride = true)
    {
        if(p_bOverride)
        {
            m_strPayLoad = string.Empty;
            m_strPayLoad = p_strPayLoad;
        }
        else
        {
            // Appends with "&": "a=1" then "b=2" gives "a=1&b=2". When nothing was set, "b=2"
            // becomes "&b=2".
            m_strPayLoad += "&" + p_strPayLoad;
        }
    }

    public string GetPayLoad()
    {
        return m_strPayLoad;
    }


    public bool IsServerBusy()
    {
        return m_ServerStatus == ServerStatus.BUSY ? true : false;
    }

    public void SetServerStatus(ServerStatus p_state)
    {
        m_ServerStatus = p_state;
    }

    private void SetServerBusy()
    {
        SetServerStatus(ServerStatus.BUSY);
    }

    private void SetServerUnBusy()
    {
        SetServerStatus(ServerStatus.IDLE);
    }
}
