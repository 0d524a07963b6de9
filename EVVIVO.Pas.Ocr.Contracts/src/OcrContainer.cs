/*
 * Builds OCR results as a tree. Each OcrContainer holds text, confidence, bounds and rotation, and
 * its children sit one level below, at the level given by ChildrensLevel. OcrContainerDTO mirrors
 * the same tree with shorter field names. The ToDto extensions copy a whole tree into DTOs
 * recursively, converting Rect bounds to RectDTO. On both classes, InitChildren must run before
 * AddChild. Null members are left out when the objects are written as JSON.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;

namespace EVVIVO.Pas.Ocr.Contracts
{
    /// <summary>
    /// Null members are omitted from the JSON, so absent bounds, rotation or children add nothing.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class OcrContainerDTO
    {
        public string OcrEngineName;

        /// <summary>
        /// The one-letter names T, C and B hold text, confidence and bounds, as the constructor
        /// shows, which keeps the JSON shorter.
        /// </summary>
        public string T;

        [JsonProperty]
        public List<OcrContainerDTO> Children { get; set; }

        public float C;

        public RectDTO B;

        public OcrContainer.PageRotation? Rot { get; set; }
        public OcrContainer.IteratorLevel? ChildLev;

        public OcrContainerDTO()
        {
        }

        public OcrContainerDTO(string text, float confidence, RectDTO bounds = null, OcrContainer.PageRotation? pageRotation = null,
            string ocrEngineName = null)
        {
            this.T = text;
            this.C = confidence;
            this.B = bounds;
            this.Rot = pageRotation;
            OcrEngineName = ocrEngineName;
        }

        public void AddChild(OcrContainerDTO ocrContainer)
        {
            // Children is null until InitChildren or deserialization sets it, so calling this
            // first throws.
            Children.Add(ocrContainer);
        }

        public void InitChildren(OcrContainer.IteratorLevel iteratorLevel)
        {
            this.ChildLev = iteratorLevel;
            // Repeat calls update the level but keep the existing list and its children.
            if (Children == null)
            {
                this.Children = new List<OcrContainerDTO>();
            }
        }
    }

    public static class OcrExtensions
    {
        public static OcrContainerDTO ToDto(this OcrContainer ocrContainer)
        {
            // A null container maps to null, which also lets the recursive Select below pass null
            // children through.
            if (ocrContainer == null)
            {
                return null;
            }

            var ocrContainerDto = new OcrContainerDTO()
            {
                OcrEngineName = ocrContainer.OcrEngineName,
                Children = ocrContainer.Children == null ? null : ocrContainer.Children.Select(x => x.ToDto()).ToList(),
                Rot = ocrContainer.Rot,
                ChildLev = ocrContainer.ChildrensLevel,
                B = ocrContainer.Bounds?.ToDto(),
                C = ocrContainer.Confidence,
                T = ocrContainer.Text
            };
            return ocrContainerDto;
        }


        public static RectDTO ToDto(this Rect r)
        {
            return new RectDTO(r.X, r.Y, r.Width, r.Height);
        }
    }

    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class OcrContainer
    {
        public enum IteratorLevel
        {
            /// <summary>
            /// First member, so it is the value of an unset IteratorLevel.
            /// </summary>
            Unkown,
            Document,
            Page,
            Region,
            Word,
            Character
        }

        public enum PageRotation
        {
            /// <summary>
            /// Zero value, so an unset PageRotation reads as None.
            /// </summary>
            None,
            Right,
            Upside,
            Left
        }

        public string OcrEngineName;

        public string Text;

        [JsonProperty]
        public List<OcrContainer> Children { get; set; }

        public float Confidence;

        public Rect Bounds;
        
        public PageRotation? Rot { get; set; }
        public IteratorLevel? ChildrensLevel;

        public OcrContainer()
        {
        }

        public OcrContainer(string text, float confidence, Rect bounds = null, PageRotation? pageRotation = null, string ocrEngineName = null)
        {
            Text = text;
            Confidence = confidence;
            Bounds = bounds;
            Rot = pageRotation;
            OcrEngineName = ocrEngineName;
        }

        public void AddChild(OcrContainer ocrContainer)
        {
            // Needs InitChildren first; otherwise Children is null and this throws.
            Children.Add(ocrContainer);
        }
        
        public void InitChildren(IteratorLevel iteratorLevel)
        {
            // Records the level the children belong to, for example Word under a Region.
            this.ChildrensLevel = iteratorLevel;
            if (Children == null)
            {
                this.Children = new List<OcrContainer>();
            }
        }
    }
}
