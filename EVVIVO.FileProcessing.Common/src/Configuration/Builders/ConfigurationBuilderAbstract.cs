/*
 * Fluent base for the typed setting builders. A subclass constructor assigns Parameter. Each With
 * method writes one field of that parameter and returns the builder as TBuilder, so calls can be
 * chained. BuildParameter hands back that same object.
 */
using System.Collections.Generic;
using EVVIVO.FileProcessing.Common.Configuration.Parameters;

namespace EVVIVO.FileProcessing.Common.Configuration.Builders
{
    public abstract class ConfigurationBuilderAbstract<TBuilder, TValue> : IConfigurationBuilder<TBuilder, TValue> where TBuilder : class, IConfigurationBuilder<TBuilder,TValue>
    {
        public IParameter<TValue> Parameter { get; set; }

        public virtual TBuilder WithDefaultValue(TValue val)
        {
            Parameter.DefaultValue = val;
            // The as cast yields null unless the concrete class implements TBuilder, and a null
            // here breaks the chain.
            return this as TBuilder;
        }

        public virtual TBuilder WithDisplayName(string displayName)
        {
            Parameter.DisplayName = displayName;
            return this as TBuilder;
        }

        public TBuilder WithDisplayKey(string displayNameKey)
        {
            // This writes the same DisplayName property as WithDisplayName, so whichever is called
            // last wins.
            Parameter.DisplayName = displayNameKey;
            return this as TBuilder;
        }

        public virtual TBuilder WithDescription(string desc)
        {
            Parameter.Description = desc;
            return this as TBuilder;
        }

        public TBuilder WithDescriptionKey(string descriptionKey)
        {
            Parameter.Description = descriptionKey;
            return this as TBuilder;
        }

        public TBuilder WithMetadata(Dictionary<string, string> metadata)
        {
            Parameter.Metadata = metadata;
            return this as TBuilder;
        }

        public virtual TBuilder WithOrder(int order)
        {
            Parameter.Order = order;
            return this as TBuilder;
        }

        public IParameter<TValue> BuildParameter()
        {
            // This returns the live object, so With calls made afterwards still change it.
            return Parameter;
        }
        
    }
}
