/*
 * Drives one Saraff.Twain Twain32 session to enumerate TWAIN sources or to run one acquisition as
 * described by a ScanCommand. Begin stores the caller's callbacks and flags certain source
 * families by name substrings. It then keeps one delivery path: file transfer, where SetupFileXfer
 * picks the path and FileXfer reports it, or native transfer, where EndXfer saves each image as
 * TIFF. init opens the data source manager and source, sets transfer mechanism, file format,
 * optional compression and the requested capabilities before Acquire runs. Completion and error
 * events go through FinalizeScan, which closes the source and manager on a worker task and fires
 * the completion callback. Flags set in Begin and SetCompression are read later by the event
 * handlers.
 */
using EVVIVO.ScanHost.Contracts;
using EVVIVO.ScanHost.Contracts.Configuration.Profile;
using EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums;
using EVVIVO.ScanWorker.Utilities.DialogUtilities;
using Saraff.Twain;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using ColorMode = EVVIVO.ScanHost.Contracts.Configuration.Profile.Enums.ColorMode;

namespace EVVIVO.ScanWorker
{
    public class TwainImageCapturer
    {
        /// <summary>
        /// One session per instance; it is disposed by the finalizer, by Begin's error paths, or
        /// after GetAvailableScanners.
        /// </summary>
        private Twain32 _twain;

        private ScanCommand _command;

        /// <summary>
        /// These callbacks stay null until Begin sets them, so GetAvailableScanners used alone
        /// reports errors to nobody.
        /// </summary>
        private Action<string, bool> _onImageFileAvailable;
        private Action _onComplete;
        private Action<List<string>> _onMessage;
        private Action<string> _onError;

        private bool _scanning;
        /// <summary>
        /// Makes opening and closing the data source manager idempotent.
        /// </summary>
        private bool _dataSourceManagerOpen;
        /// <summary>
        /// Counts file transfers set up so far; only the first one pushes the configuration dialog
        /// down.
        /// </summary>
        private int _scannedPagesCount;
        /// <summary>
        /// True only during the first Acquire call with true in the PaperStream IP path, so the
        /// close events update _twainDialogOK only for that dialog.
        /// </summary>
        private bool _showTwainDialogNow;
        /// <summary>
        /// Result of the last SetCompression, reported with every page as its wasCompressed flag.
        /// </summary>
        private bool _validCompression = false;
        private bool _twainDialogOK = true;
        private int _bitDepthLevel = 1;
        /// <summary>
        /// -1 for automatic color, 1 for bitonal, 24 for anything else; chooses which compression
        /// SetCompression applies.
        /// </summary>
        private int _bitDepthCompression = 0;
        /// <summary>
        /// Set in Begin from substrings of the scanner name.
        /// </summary>
        private bool _isPaperStreamIP = false;
        private bool _isCanon = false;
        private bool _isIbml = false;

        /// <summary>
        /// Camera folder names passed to FsChDir so compression can be set per camera and color
        /// mode.
        /// </summary>
        private const string CAMERA_TOP_NAME = "/Camera_Bitonal_Top";
        private const string CAMERA_BOTTOM_NAME = "/Camera_Bitonal_Bottom";
        private const string CAMERA_BOTH_NAME = "/Camera_Bitonal_Both";
        private const string GRAY_CAMERA_TOP_NAME = "/Camera_Gray_Top";
        private const string GRAY_CAMERA_BOTTOM_NAME = "/Camera_Gray_Bottom";
        private const string GRAY_CAMERA_BOTH_NAME = "/Camera_Gray_Both";
        private const string COLOR_CAMERA_TOP_NAME = "/Camera_Color_Top";
        private const string COLOR_CAMERA_BOTTOM_NAME = "/Camera_Color_Bottom";
        private const string COLOR_CAMERA_BOTH_NAME = "/Camera_Color_Both";
        /// <summary>
        /// Preferred compressions; they are chosen only when the source lists them among supported
        /// values.
        /// </summary>
        private static TwCompression DEFAULT_BW_COMPRESSION = TwCompression.Group4;
        private static TwCompression DEFAULT_PSIP_COLOR_COMPRESSION = TwCompression.JPEG;
        private static TwCompression DEFAULT_COLOR_COMPRESSION = TwCompression.LZW;

        /// <summary>
        /// Stamped as ScannerType on every listed scanner.
        /// </summary>
        public string Type { get; } = "TWAIN";

        #region "Constructors and System Initializations"

        /// <summary>
        /// All handlers are attached here; Begin later detaches the ones not used by the chosen
        /// transfer mechanism.
        /// </summary>
        public TwainImageCapturer(ScanCommand command)
        {
            _command = command;
            createTwainInstance();
        }

        ~TwainImageCapturer()
        {
            if (_twain != null)
            {
                _twain.Dispose();
            }
        }

        private void createTwainInstance()
        {
            _twain = new Twain32();
            _twain.SetupFileXferEvent += Twain_SetupFileXferEvent;
            _twain.FileXferEvent += Twain_FileXferEvent;
            _twain.AcquireCompleted += Twain_AcquireCompleted;
            _twain.AcquireError += Twain_AcquireError;
            _twain.CloseDSOK += Twain_CloseDSOK;
            _twain.CloseDSReq += Twain_CloseDSReq;
            _twain.EndXfer += Twain_EndXferEvent;
        }

        private void OpenDataSourceManager()
        {
            if (!_dataSourceManagerOpen)
            {
                Console.WriteLine("OpenDSM");
                _twain.OpenDSM();
                Console.WriteLine("Finished OpenDSM");
                _dataSourceManagerOpen = true;
            }
        }

        /// <summary>
        /// The flag is cleared even if CloseDSM throws, so a failed close is treated as closed and
        /// is not retried.
        /// </summary>
        private void CloseDataSourceManager()
        {
            if(!_scanning && _dataSourceManagerOpen)
            {
                Console.WriteLine("CloseDSM");
                try
                {
                    _twain.CloseDSM();
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.ToString());
                }
                Console.WriteLine("Finished CloseDSM");
                _dataSourceManagerOpen = false;
            }
        }

        /// <summary>
        /// Order matters: the source is selected before OpenDataSource, and capabilities are set
        /// only after it is open. openDataSource false is used for the second PaperStream IP pass,
        /// when the source is already open. A null scanSettings sets ShowUI to false.
        /// </summary>
        private void init(string scannerId, string scannerName, ScanSettings scanSettings = null, bool openDataSource = true)
        {
            initScannerConfiguration(scannerId, scannerName, scanSettings != null ? scanSettings.ShowConfiguration : false);
            if (openDataSource)
            {
                Console.WriteLine("OpenDataSource");
                _twain.OpenDataSource();
                Console.WriteLine("Finished OpenDataSource");
            }

            Console.WriteLine("Setxfermech/imagefileformat");
            // ImageTrac DS sources get native transfer, delivered through EndXfer; all others use
            // file transfer through SetupFileXfer and FileXfer.
            if (_isIbml)
            {
                _twain.SetCap(TwCapabilityConstant.ICAP_XFERMECH, TwSetupTransfer.Native);
            }
            else
            {
                _twain.SetCap(TwCapabilityConstant.ICAP_XFERMECH, TwSetupTransfer.File);
            }
            // TIFF is requested only if the source reports Set among the operations it supports;
            // if setting fails, the scanner's default format stays.
            if ((_twain.IsCapSupported(TwCapabilityConstant.ICAP_IMAGEFILEFORMAT) & TwQC.Set) > 0)
            {
                try
                {
                    _twain.SetCap(TwCapabilityConstant.ICAP_IMAGEFILEFORMAT, TwFF.TIFF);
                }
                catch (Exception)
                {
                    Console.WriteLine("Failed to set filetype tiff. Using scanner default.");
                }
            }

            if (_command.TryUseScannerCompression)
            {
                Console.WriteLine("Set compression");
                SetCompression();
            }

            // Rejected capabilities do not stop the scan; they are sent to the host as messages.
            if (scanSettings != null)
            {
                var messages = SetScanSettingsCapabilities(scanSettings);
                if (messages.Count > 0)
                {
                    _onMessage(messages);
                }
            }
        }

        /// <summary>
        /// The manager is opened only from the DSMLoaded state, and a source is selected only in
        /// DSMLoaded or DSMOpen; in any later state, the current selection stays.
        /// </summary>
        private void initScannerConfiguration(string scannerId, string scannerName, bool showConfiguration)
        {
            _twain.ShowUI = showConfiguration;
            if (_twain.GetTwainState() == Twain32.TwainStateFlag.DSMLoaded)
            {
                OpenDataSourceManager();
            }

            if (_twain.GetTwainState() == Twain32.TwainStateFlag.DSMLoaded || _twain.GetTwainState() == Twain32.TwainStateFlag.DSMOpen)
            {
                SetSelectedSource(ResolveSourceIndex(scannerId, scannerName));
            }
        }

        private void SetSelectedSource(int sourceIndex)
        {
            _twain.SourceIndex = sourceIndex;
        }

        /// <summary>
        /// A product-name match wins over the numeric id. Example: id "2" with the name matching
        /// source 0 gives 0; with no name match it gives 2; a blank id with no match gives 0. A
        /// non-numeric id makes int.Parse throw, which Begin's general catch handles.
        /// </summary>
        private int ResolveSourceIndex(string scannerId, string scannerName)
        {
            int sourceIndex = !string.IsNullOrWhiteSpace(scannerId) ? int.Parse(scannerId) : 0;
            int sourceIndexByProductName = GetSourceIndexByProductName(scannerName);

            if (sourceIndexByProductName == -1)
            {
                return sourceIndex;
            }
            return sourceIndexByProductName;
        }

        /// <summary>
        /// Exact, case-sensitive comparison; with duplicate names, the lowest index wins; -1 means
        /// no match.
        /// </summary>
        private int GetSourceIndexByProductName(string productName)
        {
            for (int i = 0; i < _twain.SourcesCount; i++)
            {
                if (_twain.GetSourceProductName(i) == productName)
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion

        /// <summary>
        /// The attribute lets the catch blocks below also receive corrupted-state exceptions, such
        /// as access violations raised inside native driver code.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void Begin(
            Action<string, bool> onImageFileAvailables,
            Action onComplete,
            Action<List<string>> onMessage,
            Action<string> onError,
            Action<string> triggerAbortWatchDog,
            string scannerId, string scannerName)
        {
            try
            {
                _onImageFileAvailable = onImageFileAvailables;
                _onComplete = onComplete;
                _onMessage = onMessage;
                _onError = onError;

                // The PaperStream IP check is case-sensitive, the other two are not; a null name
                // throws here and lands in the general catch.
                _isPaperStreamIP = scannerName.IndexOf("PaperStream IP") >= 0;
                _isCanon = scannerName.ToUpper().IndexOf("CANON") >= 0;
                _isIbml = scannerName.ToUpper().IndexOf("IMAGETRAC DS") >= 0;
                // Only the handlers for the chosen transfer mechanism stay attached, so each page
                // is delivered through one path.
                if (!_isIbml)
                {
                    _twain.EndXfer -= Twain_EndXferEvent;
                }
                else
                {
                    _twain.SetupFileXferEvent -= Twain_SetupFileXferEvent;
                    _twain.FileXferEvent -= Twain_FileXferEvent;
                }

                init(scannerId, scannerName, _command.ScanSettings);

                DialogUtility.ElevateDialog(new List<string> { "scan", "driver" }, 750, 2250);
                
                // Most sources get a single Acquire(false). The PaperStream IP path optionally
                // shows the driver dialog first, records through the close events whether it was
                // accepted, then reapplies the transfer setup without reopening the source and
                // acquires. ScanSettings must not be null here.
                if (!_isPaperStreamIP)
                {
                    Console.WriteLine("Aquire false");
                    _twain.Acquire(false);
                    Console.WriteLine("Finished Aquire false");
                }
                else
                {
                    _twainDialogOK = true;
                    if (_command.ScanSettings.ShowConfiguration)
                    {
                        Console.WriteLine("Aquire true");
                        _showTwainDialogNow = true;
                        _twain.Acquire(true);
                        _showTwainDialogNow = false;
                        Console.WriteLine("Finished Aquire true");
                    }
                    if (_twainDialogOK)
                    {
                        Console.WriteLine("Aquire false 2");
                        init(scannerId, scannerName, null, false);
                        _twain.Acquire(false);
                        Console.WriteLine("Finished Aquire false 2");
                    }
                }
            }
            catch (TwainException e)
            {
                string abortMessages = e.Message + Environment.NewLine + e.StackTrace;
                triggerAbortWatchDog(abortMessages);

                FinalizeScan(true);
                if (e.ConditionCode != TwCC.Success)
                {
                    Console.WriteLine("Twain Dispose");
                    _twain.Dispose();
                    Console.WriteLine("Finshed Twain Dispose");
                    _onError?.Invoke("Exception in image capturer " + e);
                }
            }
            catch (Exception e)
            {
                string abortMessages = e.Message + Environment.NewLine + e.StackTrace;
                triggerAbortWatchDog(abortMessages);

                FinalizeScan(true);
                _twain.Dispose();
                _onError?.Invoke("Exception in image capturer " + e);
            }
        }

        /// <summary>
        /// ScannerId is the source index as a string, which ResolveSourceIndex parses back. The
        /// manager is closed and the session disposed afterwards. On an exception, the list built
        /// so far is returned.
        /// </summary>
        public List<ScannerInformation> GetAvailableScanners()
        {
            List<ScannerInformation> scanners = new List<ScannerInformation>();
            try
            {
                OpenDataSourceManager();
                for (int index = 0; index < _twain.SourcesCount; index++)
                {
                    Console.WriteLine("Get Product name");
                    var productName = _twain.GetSourceProductName(index);
                    scanners.Add(new ScannerInformation { ScannerType = Type, ScannerId = index.ToString(), ScannerName = productName });
                }
                CloseDataSourceManager();
                _twain.Dispose();
            }
            catch (Exception e)
            {
                _onError?.Invoke("Exception in image capturer " + e);
            }
            return scanners;
        }

        /// <summary>
        /// With preventHang, the close task gets 10 seconds; after that, the manager is unloaded,
        /// an error is reported and the process exits with code 1. Without it, the wait is
        /// unbounded and any exception from closing is rethrown here. The completion callback runs
        /// only after closing finishes.
        /// </summary>
        private void FinalizeScan(bool preventHang = false)
        {
            Console.WriteLine("Finalize Scan");

            _scanning = false;
            //This closes on a separate thread, because sometimes
            //it just hangs when closing the session even though the
            //scanning has already ended.
            Task task = Task.Run(() =>
            {
                _twain.CloseDataSource();
                CloseDataSourceManager();
            });
            if (preventHang)
            {
                if (Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(10))).GetAwaiter().GetResult() != task)
                {
                    _twain.UnloadDSM();
                    _onError?.Invoke("Failed to close data source manager in a timely fashion. Unloading and exiting.");
                    Environment.Exit(1);
                }
            }
            else
            {
                task.GetAwaiter().GetResult();
            }
            Console.WriteLine("Finshed finalize scan");
            _onComplete?.Invoke();
        }

        private bool WasCompressed()
        {
            return _validCompression;
        }

        private void Twain_AcquireCompleted(object sender, EventArgs e)
        {
            FinalizeScan();
        }

        /// <summary>
        /// The error text is sent only for non-Success condition codes, but the scan is finalized
        /// in every case.
        /// </summary>
        private void Twain_AcquireError(object sender, Twain32.AcquireErrorEventArgs e)
        {
            if (e.Exception.ConditionCode != TwCC.Success)
            {
                _onError?.Invoke("Twain encountered an acquire error: " + e.Exception.ToString());
            }
            FinalizeScan();
        }

        /// <summary>
        /// The path is the one assigned in Twain_SetupFileXferEvent for this page.
        /// </summary>
        private void Twain_FileXferEvent(object sender, Twain32.FileXferEventArgs e)
        {
            string filePath = e.ImageFileXfer.FileName;

            _onImageFileAvailable(filePath, WasCompressed());
        }

        /// <summary>
        /// Runs before each file transfer to choose where the source writes the page; the dialog is
        /// pushed down only before the first page when the configuration UI was shown.
        /// </summary>
        private void Twain_SetupFileXferEvent(
            object sender, Twain32.SetupFileXferEventArgs e)
        {
            if (_command.ScanSettings.ShowConfiguration && _scannedPagesCount == 0)
            {
                DialogUtility.PushDownLastDialog();
            }

            _scannedPagesCount++;
            e.FileName = GetNewImageFilePath();
        }

        /// <summary>
        /// Native-transfer path: the image is saved as TIFF and disposed after the callback. This
        /// handler stays attached only for ImageTrac sources, so the last branch takes every pixel
        /// format the first two reject.
        /// </summary>
        private void Twain_EndXferEvent(object sender, Twain32.EndXferEventArgs e)
        {
            string filePath = GetNewImageFilePath();

            using (Image img = e.Image)
            {
                var pixelFormat = img.PixelFormat;

                if ((_bitDepthLevel == 1 && pixelFormat == PixelFormat.Format1bppIndexed) ||
                    pixelFormat == PixelFormat.Format8bppIndexed)
                {
                    img.Save(filePath, ImageFormat.Tiff);
                    _onImageFileAvailable(filePath, WasCompressed());
                }
                else if ((_bitDepthLevel == 24 && pixelFormat == PixelFormat.Format24bppRgb) ||
                    pixelFormat == PixelFormat.Format32bppRgb)
                {
                    // full color only
                    img.Save(filePath, ImageFormat.Tiff);
                    _onImageFileAvailable(filePath, WasCompressed());
                }
                else if (_isIbml)
                {
                    img.Save(filePath, ImageFormat.Tiff);
                    _onImageFileAvailable(filePath, WasCompressed());
                }
            }
        }

        /// <summary>
        /// The GUID is joined directly to FileExtension, so the extension must carry its dot, e.g.
        /// ".tif" gives "&lt;guid&gt;.tif" inside ScanDirectory.
        /// </summary>
        private string GetNewImageFilePath()
        {
            return Path.Combine(_command.ScanDirectory, Guid.NewGuid() + _command.FileExtension);
        }

        /// <summary>
        /// Compress images before we even receive them from the scanner.
        /// 1-bit image = TWCP_GROUP4
        /// Grayscale and color = TWCP_LZW, or TWCP_JPEG when LZW is not supported
        /// </summary>
        /// <returns>Compression on the PaperStream IP cameras succeeded?</returns>
        private bool SetCompression()
        {
            Console.WriteLine("SetCompressions");
            bool captureSuccessful = false;
            bool jpegSupported = false;
            bool compressionIsValid = false;
            _validCompression = false;
            TwCompression bw_compression = TwCompression.None;
            TwCompression color_compression = TwCompression.None;
            bool isPsip = _isPaperStreamIP;
            // Canon sources skip the supported-value query, so both compressions stay None unless
            // JPEG is found, which also cannot happen for them.
            if (!_isCanon)
            {
                TwCompression color_selection = DEFAULT_COLOR_COMPRESSION;
                TwCompression bw_selection = DEFAULT_BW_COMPRESSION;
                Twain32.Enumeration rc = _twain.Capabilities.Compression.Get();

                // Each listed value matches at most one branch. Example: the list {None, Group4,
                // JPEG} gives bw Group4 and no LZW, so color becomes JPEG below.
                for (int i = 0; i < rc.Count; i++)
                {
                    if (bw_selection == (TwCompression)rc[i])
                    {
                        bw_compression = bw_selection;
                    }
                    else if (color_selection == (TwCompression)rc[i])
                    {
                        color_compression = color_selection;
                    }
                    else if (TwCompression.JPEG == (TwCompression)rc[i])
                    {
                        jpegSupported = true;
                    }
                }
            }

            if (color_compression == TwCompression.None && jpegSupported)
            {
                color_compression = TwCompression.JPEG;
            }

            try
            {
                _bitDepthCompression = GetBitDepthCompression();
                switch (_bitDepthCompression)
                {
                    // For automatic color on PaperStream IP, automatic color is switched off and
                    // on, then compression is set per camera folder, with the color choice used
                    // for gray too. Only this path can return true.
                    case -1:
                        if (isPsip)
                        {
                            _twain.Capabilities.AutomaticColorEnabled.Set(!true);
                            _twain.Capabilities.AutomaticColorEnabled.Set(true);
                            captureSuccessful = SetFsCompression(bw_compression, color_compression, color_compression);
                            if (captureSuccessful)
                            {
                                compressionIsValid = bw_compression != TwCompression.None ||
                                    color_compression != TwCompression.None;
                            }
                        }
                        else
                        {
                            _twain.SetCap(TwCapabilityConstant.ICAP_COMPRESSION, color_compression);
                            compressionIsValid = color_compression != TwCompression.None;
                        }
                        break;
                    case 1:
                        _twain.SetCap(TwCapabilityConstant.ICAP_COMPRESSION, bw_compression);
                        compressionIsValid = bw_compression != TwCompression.None;
                        break;
                    default:
                        _twain.SetCap(TwCapabilityConstant.ICAP_COMPRESSION, color_compression);
                        compressionIsValid = color_compression != TwCompression.None;
                        break;
                }
            }
            catch (TwainException)
            {
                captureSuccessful = false;
                compressionIsValid = false;
            }

            // Requires a non-None color compression even for bitonal scans. Example: Group4
            // supported but neither LZW nor JPEG leaves the flag false.
            _validCompression = (color_compression != TwCompression.None) && compressionIsValid;
            return captureSuccessful;
        }

        /// <summary>
        /// Returns -1 if AutomaticColorEnabled reports exactly one value and it is true. Otherwise
        /// it returns the current BitDepth, with 1 kept and any other value mapped to 24, so 8
        /// gives 24. Capability errors also give 24.
        /// </summary>
        private int GetBitDepthCompression()
        {
            int result = 0;
            bool automaticColorEnabled = false;
            try
            {
                Twain32.Enumeration rc = _twain.Capabilities.AutomaticColorEnabled.Get();
                if (1 == rc.Count)
                {
                    automaticColorEnabled = (bool)rc[0];
                }
            }
            catch (TwainException)
            {
                automaticColorEnabled = false;
            }

            try
            {
                if (automaticColorEnabled)
                {
                    result = -1;
                }
                else
                {
                    result = _twain.Capabilities.BitDepth.GetCurrent();
                    if (1 != result)
                    {
                        result = 24;
                    }
                }
            }
            catch (TwainException)
            {
                result = 24;
            }
            return result;
        }

        /// <summary>
        /// Visits all nine camera folders and sets compression in every folder FsChDir accepts. The
        /// result reflects only the last folder, the color camera for both sides, or false on a
        /// TwainException.
        /// </summary>
        private bool SetFsCompression(TwCompression bw_compression, TwCompression gray_compression, TwCompression color_compression)
        {
            string[] bw_cameraNameList =
                {
                    CAMERA_TOP_NAME,
                    CAMERA_BOTTOM_NAME,
                    CAMERA_BOTH_NAME
                };
            string[] gray_cameraNameList =
                {
                    GRAY_CAMERA_TOP_NAME,
                    GRAY_CAMERA_BOTTOM_NAME,
                    GRAY_CAMERA_BOTH_NAME
                };
            string[] color_cameraNameList =
                {
                    COLOR_CAMERA_TOP_NAME,
                    COLOR_CAMERA_BOTTOM_NAME,
                    COLOR_CAMERA_BOTH_NAME
                };
            bool captureSuccessful = false;

            try
            {
                foreach (string cameraName in bw_cameraNameList)
                {
                    captureSuccessful = _twain.FsChDir(cameraName);
                    if (captureSuccessful)
                    {
                        _twain.SetCap(TwCapabilityConstant.ICAP_COMPRESSION, bw_compression);
                    }
                }
                foreach (string cameraName in gray_cameraNameList)
                {
                    captureSuccessful = _twain.FsChDir(cameraName);
                    if (captureSuccessful)
                    {
                        _twain.SetCap(TwCapabilityConstant.ICAP_COMPRESSION, gray_compression);
                    }
                }
                foreach (string cameraName in color_cameraNameList)
                {
                    captureSuccessful = _twain.FsChDir(cameraName);
                    if (captureSuccessful)
                    {
                        _twain.SetCap(TwCapabilityConstant.ICAP_COMPRESSION, color_compression);
                    }
                }
            }
            catch (TwainException)
            {
                captureSuccessful = false;
            }
            return captureSuccessful;
        }

        /// <summary>
        /// _twainDialogOK is reset to true before the dialog, so it stays true if neither close
        /// event fires.
        /// </summary>
        private void Twain_CloseDSOK(object sender, EventArgs e)
        {
            if (_showTwainDialogNow)
            {
                _twainDialogOK = true;
            }
        }

        /// <summary>
        /// A close request during the dialog marks it as cancelled, which skips the second
        /// acquisition.
        /// </summary>
        private void Twain_CloseDSReq(object sender, EventArgs e)
        {
            if (_showTwainDialogNow)
            {
                _twainDialogOK = false;
            }
        }

        /// <summary>
        /// Make sure you execute this before the scan process begins.
        /// </summary>
        private List<string> SetScanSettingsCapabilities(ScanSettings scanSettings)
        {
            return SetCapabilities(GenerateScanCapabilities(scanSettings).ToArray());
        }

        /// <summary>
        /// Names are stored as enum text so SetCapabilities can parse them back. Resolution is sent
        /// as a float for both axes. Auto size turns on border detection and asks for MAXSIZE on
        /// PaperStream IP, NONE otherwise.
        /// </summary>
        private List<ScanCapability> GenerateScanCapabilities(ScanSettings scanSettings)
        {
            var caps = new List<ScanCapability>();
            caps.Add(new ScanCapability
            {
                Name = TwCapabilityConstant.ICAP_PIXELTYPE.ToString(),
                Value = ModeToPixelType(scanSettings.Mode)
            });
            caps.Add(new ScanCapability
            {
                Name = TwCapabilityConstant.ICAP_XRESOLUTION.ToString(),
                Value = (float)scanSettings.Resolution
            });
            caps.Add(new ScanCapability
            {
                Name = TwCapabilityConstant.ICAP_YRESOLUTION.ToString(),
                Value = (float)scanSettings.Resolution
            });

            caps.Add(new ScanCapability
            {
                Name = TwCapabilityConstant.CAP_DUPLEXENABLED.ToString(),
                Value = scanSettings.Type == ScanType.Duplex
            });

            if (scanSettings.Size == PaperSize.Auto)
            {
                caps.Add(new ScanCapability { Name = TwCapabilityConstant.ICAP_AUTOMATICBORDERDETECTION.ToString(), Value = true });
                caps.Add(new ScanCapability { Name = TwCapabilityConstant.ICAP_SUPPORTEDSIZES.ToString(), Value = _isPaperStreamIP ? TwSS.MAXSIZE : TwSS.NONE });
            }
            else
            {
                caps.Add(new ScanCapability { Name = TwCapabilityConstant.ICAP_SUPPORTEDSIZES.ToString(), Value = SizeToSS(scanSettings.Size) });
            }

            caps.Add(new ScanCapability { Name = TwCapabilityConstant.ICAP_ORIENTATION.ToString(), Value = OrientationToTwOR(scanSettings.Orientation) });

            return caps;
        }

        /// <summary>
        /// Any unmapped mode falls back to bitonal.
        /// </summary>
        private TwPixelType ModeToPixelType(ColorMode mode)
        {
            switch (mode)
            {
                case ColorMode.BlackWhite:
                    return TwPixelType.BW;
                case ColorMode.GrayScale:
                    return TwPixelType.Gray;
                case ColorMode.Color:
                    return TwPixelType.RGB;
            }

            return TwPixelType.BW;
        }

        /// <summary>
        /// Any unmapped size falls back to US Letter; DoubleLetter maps to USLEDGER.
        /// </summary>
        private TwSS SizeToSS(PaperSize size)
        {
            switch (size)
            {
                case PaperSize.Letter:
                    return TwSS.USLETTER;
                case PaperSize.DoubleLetter:
                    return TwSS.USLEDGER;
                case PaperSize.Legal:
                    return TwSS.USLEGAL;
                case PaperSize.Executive:
                    return TwSS.USEXECUTIVE;
                case PaperSize.A3:
                    return TwSS.A3;
                case PaperSize.A4:
                    return TwSS.A4;
                case PaperSize.A5:
                    return TwSS.A5;
                case PaperSize.A6:
                    return TwSS.A6;
                case PaperSize.ISOB4:
                    return TwSS.ISOB4;
                case PaperSize.JISB4:
                    return TwSS.JISB4;
                case PaperSize.ISOB5:
                    return TwSS.ISOB5;
                case PaperSize.JISB5:
                    return TwSS.JISB5;
                case PaperSize.ISOB6:
                    return TwSS.ISOB6;
                case PaperSize.JISB6:
                    return TwSS.JISB6;
                case PaperSize.C4:
                    return TwSS.C4;
                case PaperSize.C5:
                    return TwSS.C5;
                case PaperSize.C6:
                    return TwSS.C6;
                case PaperSize.BusinessCard:
                    return TwSS.BUSINESSCARD;
            }

            return TwSS.USLETTER;
        }

        /// <summary>
        /// Landscape is sent as a 270-degree rotation; anything else as no rotation.
        /// </summary>
        private TwOR OrientationToTwOR(PageOrientation orientation)
        {
            switch (orientation)
            {
                case PageOrientation.Portrait:
                    return TwOR.ROT0;
                case PageOrientation.Landscape:
                    return TwOR.ROT270;
            }

            return TwOR.ROT0;
        }

        /// <summary>
        /// Reads the current value of every capability constant the source reports as settable.
        /// </summary>
        private System.Collections.IList GetCapabilities()
        {
            Array values = Enum.GetValues(typeof(TwCapabilityConstant));
            List<object> caps = new List<object>();
            foreach (TwCapabilityConstant constant in values)
            {
                if ((_twain.IsCapSupported(constant) & TwQC.Set) > 0)
                {
                    caps.Add(_twain.GetCurrentCap(constant));
                }
            }
            return caps;
        }
        
        /// <summary>
        /// Each capability is handled separately, in order: an unknown name, a capability that is
        /// not settable, or a rejected value each add a message, and the rest are still applied.
        /// </summary>
        private List<string> SetCapabilities(params ScanCapability[] caps)
        {
            var messages = new List<string>();
            foreach (var cap in caps)
            {
                TwCapabilityConstant constant;
                if (Enum.TryParse(cap.Name, out constant))
                {
                    if ((_twain.IsCapSupported(constant) & TwQC.Set) > 0)
                    {
                        try
                        {
                            _twain.SetCap(constant, cap.Value);
                        }
                        catch (Exception)
                        {
                            messages.Add(string.Format("Capability: {0} does not support value: {1}", cap.Name, cap.Value.ToString()));
                        }
                    }
                    else
                    {
                        messages.Add("Setting this capability is not supported: " + cap.Name);
                    }
                }
                else
                {
                    messages.Add("Capability does not exist: " + cap.Name);
                }
            }
            return messages;
        }
    }
}
