/*
 * Contract for a disposable barcode reader: Read takes a file name, the requested symbologies and
 * extended properties and returns a result list; GetConfigDefinition describes its configuration.
 */
using ApiGenerator.Contracts.Objects;
using EVVIVO.FileProcessing.Common.Configuration;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using System;
using System.Collections.Generic;

namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public interface IBarcodeProcessor : IDisposable
    {
        ApiReturn<List<BarcodeResult>> Read(ApiParameter<String> fileName, ApiParameter<List<BarcodeSymbology>> requestedSymbology, ApiParameter<ParameterList> ExtendedProperties);

        IConfigDefinition GetConfigDefinition();
    }
}
