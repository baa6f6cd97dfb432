using System;



/// <summary>
/// Base class for web service API.
/// </summary>
public abstract class OnlineMapsWebServiceAPI
{
    /// <summary>
    /// Event, called at dispose of API.
    /// </summary>
    public Action<OnlineMapsWebServiceAPI> OnDispose;

    /// <summary>
    /// Event, called at after finish requests.
    /// </summary>
    public Action<OnlineMapsWebServiceAPI> OnFinish;

    /// <summary>
    /// Event, called at success of API.
    /// </summary>
    public Action<OnlineMapsWebServiceAPI> OnSuccess;

    /// <summary>
    /// Event, called at fail of API.
    /// </summary>
    public Action<OnlineMapsWebServiceAPI> OnFailed;

    /// <summary>
    /// Custom data.
    /// </summary>
    public object customData;

    /// <summary>
    /// Status of API request.
    /// </summary>
    public OnlineMapsQueryStatus status { get { return _status; } }

    /// <summary>
    /// Subclasses set this; the public status property only reads it.
    /// </summary>
    protected OnlineMapsQueryStatus _status;

    /// <summary>
    /// Request in flight for this API call, owned by the subclass.
    /// </summary>
    protected OnlineMapsWWW www;

    /// <summary>
    /// Destructor.
    /// </summary>
    public abstract void Destroy();
}
