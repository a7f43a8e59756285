// Stand-in for the sharing plug-in: it opens no app, and prints the text and the image's size.
using UnityEngine;

namespace UM.Sharing
{
    public static class UM_ShareUtility
    {
        public static void WhatsappShare(string text, Texture2D image)
        {
            Debug.Log(string.Format("share: {0} [image {1}x{2}]", text.Replace("\n", " | "), image.width, image.height));
        }
    }
}
