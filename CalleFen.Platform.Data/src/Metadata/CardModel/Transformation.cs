/*
 * Describes a transformation rule whose body lives in a separate file. The XML definition carries
 * identity, language, type and FileRef, and the body is read or written through a
 * FileReferenceResolver delegate. LoadSchema fills the attributes and, when given a resolver,
 * loads the file as text or as bytes depending on ContentType. SaveSchema does the reverse and
 * writes the body back through the resolver. Clone gives a detached copy with its own byte array.
 */
using System;
using System.IO;
using System.Text;
using CalleFen.Platform.IO;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
    /// <summary> Transformation. </summary>
    public sealed class Transformation : CardNamedObject, ICloneable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Transformation()
        {
        }

        /// <summary>
        /// File name.
        /// </summary>
        public string FileRef 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Default flag.
        /// </summary>
        public bool DefaultValue 
        { 
            get;
            set; 
        }

        /// <summary>
        /// Trunsformation language.
        /// </summary>
        public string Language 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Transformation type.
        /// </summary>
        public TransformType Type 
        { 
            get;
            set; 
        }

        /// <summary>
        /// The type of encoding of the content transformation rule.
        /// </summary>
        public TransformContentType ContentType
        {
            get;
            set;
        }

        /// <summary>
        /// Transformation rules.
        /// </summary>
        public string TransformationRule 
        { 
            // Text content is kept in TransformationRule and binary content in
            // TransformationRuleBinary. Which one is read or written depends on whether
            // ContentType is Binary.
            get;
            set; 
        }

        /// <summary>
        /// Transformation rules (content binary).
        /// </summary>
        public byte[] TransformationRuleBinary
        { 
            get;
            set;
        }

        /// <inheritdoc/>
        public override void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            if (visitor.PreVisit(this))
            {
                visitor.Visit(this);
            }
        }

        /// <inheritdoc/>
        public Transformation Clone()
        {
            // MemberwiseClone shares the byte array, so it is copied below to keep edits to one
            // object's bytes out of the other. The text rule is an immutable string and needs no
            // copy.
            Transformation result = (Transformation)this.MemberwiseClone();
            result.UserData = null;
            result.Parent = null;
            if (DisplayName != null)
            {
                result.DisplayName = DisplayName.Clone();
            }
            if (TransformationRuleBinary != null)
            {
                result.TransformationRuleBinary = new byte[TransformationRuleBinary.Length];
                Array.Copy(TransformationRuleBinary, result.TransformationRuleBinary, TransformationRuleBinary.Length);
            }

            return result;
        }

        #region Schema loading

        internal void LoadSchema(Xml.Schemas.TransformationType transformInfo, FileReferenceResolver resolver)
        {
            this.Id = SchemaHelper.GetGuid(transformInfo.ID);
            this.Name = transformInfo.Alias;
            this.DisplayName = SchemaHelper.GetLocalizedString(transformInfo.Name);
            this.FileRef = transformInfo.FileRef;
            this.Language = transformInfo.Language;
            this.Type = SchemaHelper.GetTranformType(transformInfo.Type);
            
            // Default and ContentType change only when marked specified. Otherwise they keep their
            // current values, which on a new object are false and the enum's default.
            if (transformInfo.DefaultSpecified)
                this.DefaultValue = transformInfo.Default;
            if (transformInfo.ContentTypeSpecified)
                this.ContentType = SchemaHelper.GetTransformContentType(transformInfo.ContentType);

            // ContentType must be set before this call, because it decides whether the file is
            // read as bytes or as text. Without a resolver only the attributes are loaded, and
            // both rule properties stay as they were.
            if (resolver != null)
                GetTransformationRule(resolver, transformInfo.FileRef);
        }
    
        internal Xml.Schemas.TransformationType SaveSchema(FileReferenceResolver resolver)
        {
            Xml.Schemas.TransformationType transformInfo = new Xml.Schemas.TransformationType();
            transformInfo.ID = SchemaHelper.GetGuid(this.Id);
            transformInfo.Alias = this.Name;
            transformInfo.Name = SchemaHelper.GetLocalizedString(this.DisplayName);
            transformInfo.FileRef = this.FileRef;
            transformInfo.Language = this.Language;
            transformInfo.Type = SchemaHelper.GetTranformType(this.Type);

            // DefaultSpecified follows the value, so Default is written only when true. An absent
            // Default reloads as false, so the round trip keeps the value.
            transformInfo.Default = transformInfo.DefaultSpecified = this.DefaultValue;

            // ContentType is always marked specified, so it is written even at its default value.
            transformInfo.ContentTypeSpecified = true;
            transformInfo.ContentType = SchemaHelper.GetTransformContentType(this.ContentType);

            // Content is written only when there is a resolver and a non-empty FileRef. If the
            // rule property matching ContentType is null, the file is not opened.
            if (resolver != null && !String.IsNullOrEmpty(this.FileRef))
            {
                if (ContentType == TransformContentType.Binary && TransformationRuleBinary != null)
                {
                    // A null stream from the resolver skips writing without an error.
                    using (Stream sWork = resolver(this.FileRef, FileAccess.Write))
                    {
                        if (sWork != null)
                        {
                            try
                            {
                                sWork.Write(TransformationRuleBinary, 0, TransformationRuleBinary.Length);
                            }
                            finally
                            {
                                sWork.Close();
                            }
                        }
                    }
                }
                if (ContentType != TransformContentType.Binary && this.TransformationRule != null)
                {
                    using (Stream sWork = resolver(this.FileRef, FileAccess.Write))
                    {
                        if (sWork != null)
                        {
                            // StreamWriter created this way encodes UTF-8 without a byte order
                            // mark. Disposing the writer also closes the resolver's stream.
                            using (var writer = new StreamWriter(sWork))
                            {
                                writer.Write(this.TransformationRule);
                            }
                        }
                    }
                }
            }

            return transformInfo;
        }

        /// <summary>
        /// Nothing changes when FileRef is empty or the resolver returns a null stream; the rule
        /// properties keep their values.
        /// </summary>
        private void GetTransformationRule(FileReferenceResolver resolver, string fileRef)
        {
            if (!String.IsNullOrEmpty(fileRef))
            {
                using (Stream sWork = resolver(fileRef, FileAccess.Read))
                {
                    if (sWork != null)
                    {
                        if (ContentType == TransformContentType.Binary)
                        {
                            TransformationRuleBinary = StreamHelper.ReadAll(sWork);
                        }
                        else
                        {
                            // Reads as UTF-8 but lets a byte order mark select another encoding,
                            // so a UTF-16 file with a BOM is also decoded.
                            using (var reader = new StreamReader(sWork, Encoding.UTF8, true))
                            {
                                TransformationRule = reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region ICloneable implementation

        /// <summary>
        /// This explicit ICloneable member forwards to the typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
