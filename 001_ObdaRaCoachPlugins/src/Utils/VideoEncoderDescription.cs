/*
 * Describes one video encoder by display name, media subtype GUID, code, preferred file extension
 * and a parameter list, all fixed at construction. The text form is the name alone, while sorting
 * orders encoders by their media subtype GUID.
 */
using System;
using System.Collections.Generic;

namespace ObdaRa.Coach.Plugins.Utils
{
    public class VideoEncoderDescription : IComparable
    {
        public VideoEncoderDescription(string name, Guid mediaSubtype, string code, string preferedFileExt, IEnumerable<string> parameters)
        {
            this.name = name;
            this.mediaSubtype = mediaSubtype;
            this.code = code;
            this.preferedFileExt = preferedFileExt;
            // The parameters are copied into this object's own list, so a null argument gives an
            // empty Parameters sequence.
            if(parameters != null)
                this.parameters.AddRange(parameters);
        }

        public string Name { get { return name; } }
        public Guid MediaSubtype { get { return mediaSubtype; } }
        public string Code { get { return code; } }
        public string PreferedFileExt { get { return preferedFileExt; } }
        public IEnumerable<string> Parameters { get { return parameters; } }

        private string name;
        private Guid mediaSubtype;
        private string code;
        private string preferedFileExt;
        private List<string> parameters=new List<string>();

        public override string ToString()
        {
            return name;
        }

        #region IComparable Member

        public int CompareTo(object obj)
        {
            if (!(obj is VideoEncoderDescription))
                return -1;
            // The order follows Guid comparison of the subtypes, not the names, so two encoders
            // with the same subtype compare as equal.
            return this.mediaSubtype.CompareTo(((VideoEncoderDescription)obj).mediaSubtype);
        }

        #endregion
    }
}
