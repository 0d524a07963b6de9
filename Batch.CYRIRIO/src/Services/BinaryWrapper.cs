/*
 * Pairs a stream registration token with its binary's BinaryInfo.
 */
using CYRIRIO.Systems.Binary.Domain;

namespace Batch.CYRIRIO.Services
{
  public  class BinaryWrapper
    {
        public StreamToken StreamToken { get; set; }

        public BinaryInfo BinaryInfo { get; set; }
    }
}
