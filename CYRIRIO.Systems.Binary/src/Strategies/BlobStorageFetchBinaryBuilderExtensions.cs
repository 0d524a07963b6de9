/*
 * Extension methods describe a binary held somewhere else (a file on disk, a web resource or a
 * blob in blob storage) and queue it on a storage builder through StoreRemoteBinaryInfo. Each
 * method builds the strategy's parameter object, encodes it with the builder's ParameterCodec, and
 * fills a BinaryInfo with the builder's grouping event ID and type and a UTC creation time. Each
 * returns the same builder, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;
using CYRIRIO.Systems.Binary.Strategies.Fetch;
using MimeTypes;

namespace CYRIRIO.Systems.Binary.Strategies
{
    public static class BinaryEventBuilderExtensions
    {
        public static IBinaryStorageBuilder AddFileSystemFetchBinary(this IBinaryStorageBuilder self, Guid identifier,
            string fullFilePath, string hash = null, string hashingStrategyId = null)
        {
            // FileInfo supplies the length, name and extension used for the hints below, and
            // reading Length throws if the file does not exist.
            var fi = new FileInfo(fullFilePath);

            var pars = new FileSystemFetchBinaryStrategy.FileSystemFetchBinaryStrategyParameters()
                {FullFilePath = fullFilePath};

            // Without a supplied hash, the whole file is read and hashed with the builder's
            // default strategy. The strategy ID is then replaced with that strategy's ID, so any
            // hashingStrategyId passed alongside an empty hash is ignored.
            if (String.IsNullOrWhiteSpace(hash))
            {
                using (var fs = File.OpenRead(fullFilePath))
                {
                    hash = self.DefaultHashingStrategy.ComputeHash(fs);
                }

                hashingStrategyId = self.DefaultHashingStrategy.HashBinaryStrategyId;
            }

            // The MIME type hint is derived from the file extension through MimeTypeMap, and the
            // length and name hints come from the file itself.
            var info = new BinaryInfo()
            {
                Identifier = identifier,
                FetchBinaryStrategyId = FileSystemFetchBinaryStrategy.StrategyId,
                FetchBinaryStrategyParameters =
                    self.ParameterCodec.Encode(pars),
                LengthHint = fi.Length,
                FileNameHint = fi.Name,
                GroupEventType = self.GroupingEventType,
                GroupingEventId = self.GroupingEventId,
                MimeTypeHint = MimeTypeMap.GetMimeType(fi.Extension),
                Hash = hash,
                Created = DateTime.UtcNow,
                HashStrategyId = hashingStrategyId
            };

            self.StoreRemoteBinaryInfo(info);

            return self;
        }

        public static IBinaryStorageBuilder AddWebClientBinary(this IBinaryStorageBuilder self, Guid identifier,
            string uri, Dictionary<string, string> headers = null, string namehint = null, string mimetypehint = null,
            string hash = null, string hashingStrategyId = null)
        {
            // Headers default to an empty dictionary, so the encoded parameters always carry a
            // headers object.
            if (headers == null) headers = new Dictionary<string, string>();

            var pars = new WebClientFetchBinaryStrategy.WebClientFetchBinaryStrategyParameters()
                {Uri = uri, Headers = headers};

            // With no hash given, the hash is computed over the UTF-8 bytes of the URI, not the
            // downloaded content. Two URIs serving identical content therefore get different
            // hashes, and the same URI keeps its hash when the content changes.
            if (String.IsNullOrWhiteSpace(hash))
            {
                var strbytes = System.Text.Encoding.UTF8.GetBytes(uri);

                hash = self.DefaultHashingStrategy.ComputeHash(strbytes);
                hashingStrategyId = self.DefaultHashingStrategy.HashBinaryStrategyId;
            }

            // No LengthHint is set here, so it stays null.
            var info = new BinaryInfo()
            {
                Identifier = identifier,
                FetchBinaryStrategyId = WebClientFetchBinaryStrategy.StrategyId,
                FetchBinaryStrategyParameters = self.ParameterCodec.Encode(pars),
                FileNameHint = namehint,
                GroupEventType = self.GroupingEventType,
                GroupingEventId = self.GroupingEventId,
                MimeTypeHint = mimetypehint,
                Hash = hash,
                Created = DateTime.UtcNow,
                HashStrategyId = hashingStrategyId
            };

            self.StoreRemoteBinaryInfo(info);

            return self;
        }

        public static IBinaryStorageBuilder AddBlobStorageFetchBinary(this IBinaryStorageBuilder self, Guid identifier,
            BlobIdentifier ident, string hash, string mimeTypeHint, string fileNameHint, long lengthHint, string hashingstrategyId = null)
        {
            // No hash is computed here: hash and hashingstrategyId are stored exactly as given,
            // which can leave HashStrategyId null.
            var pars = new BlobStorageFetchBinaryStrategy.BlobStorageFetchBinaryStrategyParameters
            {
                BlobStorageSystemId = ident.BlobStorageSystemId, ConnectionStringName = ident.ConnectionStringName, BlobId = ident.BlobId, ContainerName = ident.ContainerName
            };

            var info = new BinaryInfo()
            {
                Identifier = identifier,
                FetchBinaryStrategyId = BlobStorageFetchBinaryStrategy.StrategyId,
                FetchBinaryStrategyParameters = self.ParameterCodec.Encode(pars),
                LengthHint = lengthHint,
                FileNameHint = fileNameHint,
                GroupEventType = self.GroupingEventType,
                GroupingEventId = self.GroupingEventId,
                MimeTypeHint = mimeTypeHint,
                Hash = hash,
                Created = DateTime.UtcNow,
                HashStrategyId = hashingstrategyId
            };

            self.StoreRemoteBinaryInfo(info);

            return self;

        }
    }
}
