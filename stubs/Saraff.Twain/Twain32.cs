// Stand-in for Saraff.Twain's Twain32 (a private fork; not served): the TWAIN data source manager,
// whose sources are the virtual scanners of VirtualScanner.cs. Only the members that EVVIVO.ScanWorker calls.
using System;
using System.Drawing;
using System.Linq;

namespace Saraff.Twain
{
    public class Twain32 : IDisposable
    {
        /// <summary>The session's one state: manager loaded, manager open, or a data source open.</summary>
        public enum TwainStateFlag { DSMLoaded, DSMOpen, DSOpen }

        private TwainStateFlag _state = TwainStateFlag.DSMLoaded;
        private VirtualScanner _source;
        private int _sourceIndex;

        public Twain32()
        {
            Capabilities = new TwainCapabilities(this);
        }

        public event EventHandler<SetupFileXferEventArgs> SetupFileXferEvent;
        public event EventHandler<FileXferEventArgs> FileXferEvent;
        public event EventHandler<EndXferEventArgs> EndXfer;
        public event EventHandler<AcquireErrorEventArgs> AcquireError;
        public event EventHandler AcquireCompleted;
        public event EventHandler CloseDSOK;
        public event EventHandler CloseDSReq;

        /// <summary>The virtual scanners have no dialog of their own; the value is kept and not used.</summary>
        public bool ShowUI { get; set; }

        public TwainCapabilities Capabilities { get; }

        public int SourcesCount
        {
            get { Require(TwainStateFlag.DSMOpen); return VirtualScanner.ProductNames.Length; }
        }

        public int SourceIndex
        {
            get { return _sourceIndex; }
            set
            {
                if (value < 0 || value >= SourcesCount)
                {
                    throw new TwainException("No data source at index " + value, TwCC.NoDS);
                }
                _sourceIndex = value;
            }
        }

        public TwainStateFlag GetTwainState() => _state;

        public string GetSourceProductName(int index)
        {
            Require(TwainStateFlag.DSMOpen);
            return VirtualScanner.ProductNames[index];
        }

        public void OpenDSM()
        {
            if (_state == TwainStateFlag.DSMLoaded)
            {
                _state = TwainStateFlag.DSMOpen;
            }
        }

        public void OpenDataSource()
        {
            Require(TwainStateFlag.DSMOpen);
            if (_state != TwainStateFlag.DSOpen)
            {
                _source = new VirtualScanner(VirtualScanner.ProductNames[_sourceIndex]);
                _state = TwainStateFlag.DSOpen;
            }
        }

        public void CloseDataSource()
        {
            if (_state == TwainStateFlag.DSOpen)
            {
                _source = null;
                _state = TwainStateFlag.DSMOpen;
            }
        }

        public void CloseDSM()
        {
            CloseDataSource();
            _state = TwainStateFlag.DSMLoaded;
        }

        public void UnloadDSM() => CloseDSM();

        public void Dispose() => CloseDSM();

        public TwQC IsCapSupported(TwCapabilityConstant capability)
        {
            return _state == TwainStateFlag.DSOpen && _source.IsSupported(capability) ? TwQC.Get | TwQC.Set | TwQC.GetCurrent : 0;
        }

        public void SetCap(TwCapabilityConstant capability, object value)
        {
            Require(TwainStateFlag.DSOpen);
            _source.Set(capability, value);
        }

        public object GetCurrentCap(TwCapabilityConstant capability)
        {
            Require(TwainStateFlag.DSOpen);
            return _source.Get(capability);
        }

        /// <summary>Only PaperStream IP sources have cameras to change to; the virtual scanners have none.</summary>
        public bool FsChDir(string path) => false;

        /// <summary>
        /// Scans every sheet of the feeder and hands each page over, then raises AcquireCompleted;
        /// returns when that is done. With showUIOnly the source only confirms its settings (CloseDSOK).
        /// </summary>
        public void Acquire(bool showUIOnly)
        {
            try
            {
                Require(TwainStateFlag.DSOpen);
                if (showUIOnly)
                {
                    CloseDSOK?.Invoke(this, EventArgs.Empty);
                    return;
                }

                var source = _source;
                var file = (TwSetupTransfer)source.Get(TwCapabilityConstant.ICAP_XFERMECH) == TwSetupTransfer.File;
                var sides = (bool)source.Get(TwCapabilityConstant.CAP_DUPLEXENABLED) ? 2 : 1;
                for (int page = 0; page < VirtualScanner.FeederSheets * sides; page++)
                {
                    var image = source.ScanPage(page / sides + 1, page % sides == 1);
                    if (file)
                    {
                        var setup = new SetupFileXferEventArgs();
                        SetupFileXferEvent?.Invoke(this, setup);
                        using (image)
                        {
                            source.WriteTiff(image, setup.FileName);
                        }
                        FileXferEvent?.Invoke(this, new FileXferEventArgs(new ImageFileXfer(setup.FileName)));
                    }
                    else
                    {
                        EndXfer?.Invoke(this, new EndXferEventArgs(source.ToNative(image)));
                    }
                }
                AcquireCompleted?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                var error = e as TwainException ?? new TwainException(e.Message, TwCC.OperationError, e);
                AcquireError?.Invoke(this, new AcquireErrorEventArgs(error));
            }
        }

        private void Require(TwainStateFlag state)
        {
            if (_state < state)
            {
                throw new TwainException("Not allowed before " + state, TwCC.SeqError);
            }
        }

        #region Capabilities

        public class TwainCapabilities
        {
            internal TwainCapabilities(Twain32 twain)
            {
                Compression = new Capability<TwCompression>(twain, TwCapabilityConstant.ICAP_COMPRESSION);
                AutomaticColorEnabled = new Capability<bool>(twain, TwCapabilityConstant.CAP_AUTOMATICCOLORENABLED);
                BitDepth = new Capability<int>(twain, TwCapabilityConstant.ICAP_BITDEPTH);
            }

            public Capability<TwCompression> Compression { get; }
            public Capability<bool> AutomaticColorEnabled { get; }
            public Capability<int> BitDepth { get; }
        }

        public class Capability<T>
        {
            private readonly Twain32 _twain;
            private readonly TwCapabilityConstant _capability;

            internal Capability(Twain32 twain, TwCapabilityConstant capability)
            {
                _twain = twain;
                _capability = capability;
            }

            /// <summary>The values the source offers (for a capability of one value: that value).</summary>
            public Enumeration Get()
            {
                _twain.Require(TwainStateFlag.DSOpen);
                return new Enumeration(_twain._source.Values(_capability).ToArray());
            }

            public T GetCurrent() => (T)_twain.GetCurrentCap(_capability);

            public void Set(T value) => _twain.SetCap(_capability, value);
        }

        public class Enumeration
        {
            private readonly object[] _items;

            internal Enumeration(object[] items)
            {
                _items = items;
            }

            public int Count => _items.Length;

            public object this[int index] => _items[index];
        }

        #endregion

        #region Event arguments

        public class SetupFileXferEventArgs : EventArgs
        {
            public string FileName { get; set; }
        }

        public class ImageFileXfer
        {
            internal ImageFileXfer(string fileName)
            {
                FileName = fileName;
            }

            public string FileName { get; }
        }

        public class FileXferEventArgs : EventArgs
        {
            internal FileXferEventArgs(ImageFileXfer imageFileXfer)
            {
                ImageFileXfer = imageFileXfer;
            }

            public ImageFileXfer ImageFileXfer { get; }
        }

        public class EndXferEventArgs : EventArgs
        {
            internal EndXferEventArgs(Image image)
            {
                Image = image;
            }

            public Image Image { get; }
        }

        public class AcquireErrorEventArgs : EventArgs
        {
            internal AcquireErrorEventArgs(TwainException exception)
            {
                Exception = exception;
            }

            public TwainException Exception { get; }
        }

        #endregion
    }
}
