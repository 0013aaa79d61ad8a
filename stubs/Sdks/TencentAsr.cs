// Stand-in for the Tencent Cloud ASR SDK, which no registry serves here. The cloud speech service
// is not rebuilt: a recognition task is only given an id.
using System.Threading;

namespace TencentCloud.Common
{
    public class Credential
    {
        public string SecretId { get; set; }
        public string SecretKey { get; set; }
    }

    public abstract class AbstractModel
    {
        public static string ToJsonString(AbstractModel model)
        {
            return System.Text.Json.JsonSerializer.Serialize(model, model.GetType());
        }
    }
}

namespace TencentCloud.Common.Profile
{
    public class HttpProfile
    {
        public string Endpoint { get; set; }
    }

    public class ClientProfile
    {
        public HttpProfile HttpProfile { get; set; }
    }
}

namespace TencentCloud.Asr.V20190614.Models
{
    public class CreateRecTaskRequest : TencentCloud.Common.AbstractModel
    {
        public string EngineModelType { get; set; }
        public ulong ChannelNum { get; set; }
        public long SpeakerDiarization { get; set; }
        public long SpeakerNumber { get; set; }
        public ulong ResTextFormat { get; set; }
        public ulong SourceType { get; set; }
        public string Url { get; set; }
    }

    public class RecTaskData
    {
        public ulong TaskId { get; set; }
    }

    public class CreateRecTaskResponse : TencentCloud.Common.AbstractModel
    {
        public RecTaskData Data { get; set; }
    }
}

namespace TencentCloud.Asr.V20190614
{
    using TencentCloud.Asr.V20190614.Models;

    public class AsrClient
    {
        private static long lastTaskId;

        public AsrClient(TencentCloud.Common.Credential credential, string region, TencentCloud.Common.Profile.ClientProfile profile)
        {
        }

        public CreateRecTaskResponse CreateRecTaskSync(CreateRecTaskRequest request)
        {
            // Unlike the Tencent Cloud SDK, which sends the task to the speech service, this
            // returns at once with the next id from a process-wide counter, ignoring the request
            // and the constructor's credentials.
            return new CreateRecTaskResponse { Data = new RecTaskData { TaskId = (ulong)Interlocked.Increment(ref lastTaskId) } };
        }
    }
}
