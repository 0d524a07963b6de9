/*
 * Turns a stored BinaryInfo back into a stream. Each strategy has an ID and a typed parameter
 * class, and the non-generic interface accepts the parameters as an encoded string, so callers can
 * pick a strategy by ID without knowing its parameter type.
 */
using CYRIRIO.Common.Contracts;

namespace CYRIRIO.Systems.Binary.Domain.Strategies
{
    public abstract class FetchBinaryStrategyBase<TParameters> : IFetchBinaryStrategy<TParameters>
    {
        public abstract IBinaryStreamWrapper FetchStreamWrapper(TParameters parameters);

        public IBinaryStreamWrapper FetchStreamFromParameterString(string parameters, IDataCodec<string> codec)
        {
            // The codec must decode to the same parameter type that was encoded when the
            // BinaryInfo was written.
            TParameters param = codec.Decode<TParameters>(parameters);

            return FetchStreamWrapper(param);
        }

        public abstract string FetchBinaryStrategyId { get; }

        public override string ToString()
        {
            return FetchBinaryStrategyId ?? "";
        }
    }

    public interface IFetchBinaryStrategy
    {
        string FetchBinaryStrategyId { get; }

        IBinaryStreamWrapper FetchStreamFromParameterString(string parameters, IDataCodec<string> codec);
    }

    public interface IFetchBinaryStrategy<TParameters>: IFetchBinaryStrategy
    {
        IBinaryStreamWrapper FetchStreamWrapper(TParameters parameters);
    }
}
