// Stand-in for the list view library's RemoteImageBehaviour: downloads an image URL with the BestHTTP replacement and
// shows the decoded texture on the RawImage of its object. Only the last Load asked for is shown.
using System;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

namespace frame8.ScrollRectItemsAdapter.MultiplePrefabsExample
{
    [RequireComponent(typeof(RawImage))]
    public class RemoteImageBehaviour : MonoBehaviour
    {
        string url;

        public void Load(string imageURL, bool loadCachedIfAvailable = true, Action onCompleted = null, Action onCanceled = null)
        {
            url = imageURL;
            if (!Uri.TryCreate(imageURL, UriKind.Absolute, out var uri)) return;
            new HTTPRequest(uri, (req, response) =>
            {
                var texture = new Texture2D(2, 2);
                if (this == null || url != imageURL || response == null || !response.IsSuccess || !texture.LoadImage(response.Data))
                {
                    onCanceled?.Invoke();
                    return;
                }
                GetComponent<RawImage>().texture = texture;
                onCompleted?.Invoke();
            }).Send();
        }
    }
}
