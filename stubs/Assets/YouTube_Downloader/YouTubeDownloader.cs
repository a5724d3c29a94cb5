// Stand-in for the YouTube_Downloader asset: resolves a video's stream addresses through the YoutubeExplode package.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using YoutubeExplode;
using YoutubeExplode.Videos;

namespace YouTube_Downloader
{
    public class YouTubeVideoQuality
    {
        public Vector2 Dimension;
        public string DownloadUrl;
    }

    public static class YouTubeDownloader
    {
        // Blocks like the original; failures (a bad link, no network) surface as the package's exceptions.
        public static List<YouTubeVideoQuality> GetYouTubeVideoUrls(string url)
        {
            var manifest = Task.Run(() => new YoutubeClient().Videos.Streams.GetManifestAsync(VideoId.Parse(url)).AsTask()).GetAwaiter().GetResult();
            return manifest.GetMuxedStreams()
                .Select(s => new YouTubeVideoQuality { Dimension = new Vector2(s.VideoResolution.Width, s.VideoResolution.Height), DownloadUrl = s.Url })
                .ToList();
        }
    }
}
