/*
 * Stores a signature label as a Guid setting and resolves it lazily to a SignatureLabel through
 * the context, keeping the Guid and the cached object in step when an object is assigned.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
    public class SignatureLabelSetting : ContextualPropertyObject
    {
        private SignatureLabel signatureLabel;

        internal SignatureLabelSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
            : base(group, context)
        {
        }

        [ExtensionSetting("Label")]
        [ResCategory("Labels")]
        [ResDisplayName("Label")]
        [ResDescription("Label")]
        [System.ComponentModel.Browsable(true)]
        public Guid LabelId { get; set; }

        public SignatureLabel SignatureLabel
        {
            get
            {
                // Loads only when nothing is cached and LabelId is set; once cached, a later
                // direct change to LabelId does not refresh this object.
                if (signatureLabel == null && LabelId != Guid.Empty)
                    signatureLabel = Context.GetObject<SignatureLabel>(LabelId);
                return signatureLabel;
            }
            set
            {
                signatureLabel = value;
                LabelId = value != null ? Context.GetObjectRef(value).Id : Guid.Empty;
            }
        }

        /// <summary>
        /// Falls back to the base text while no label is set or resolvable.
        /// </summary>
        public override string ToString() => SignatureLabel == null ? base.ToString() : SignatureLabel.LocalizedName;
    }
}
