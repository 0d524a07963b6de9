/*
 * Reopens a binary by downloading it from the URI in its parameters, sending each stored header
 * with the request; the resulting wrapper cannot be rewound.
 */
using System.Collections.Generic;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Strategies;

namespace CYRIRIO.Systems.Binary.Strategies.Fetch
{
    public class WebClientFetchBinaryStrategy : FetchBinaryStrategyBase<WebClientFetchBinaryStrategy.WebClientFetchBinaryStrategyParameters>
    {
        public const string StrategyId = "WEBCLIENT";

        public class WebClientFetchBinaryStrategyParameters
        {
            public string Uri { get; set; }
            /// <summary>
            /// Headers start as an empty dictionary, so a parameters object created without headers
            /// still hands the wrapper a non-null collection.
            /// </summary>
            public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        }

        public override IBinaryStreamWrapper FetchStreamWrapper(WebClientFetchBinaryStrategyParameters parameters)
        {
            return new WebclientStreamWrapper(parameters.Uri, parameters.Headers);
        }

        public override string FetchBinaryStrategyId { get; } = StrategyId;
    }
}
