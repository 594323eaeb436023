/*
 * Gives read-only access to card metadata. It exposes all libraries and card types as collections,
 * and looks up a library, card type, section or field by its Guid.
 */
using System;
using System.Collections.ObjectModel;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Metadata
{
    public interface IMetadataProvider
    {
        ReadOnlyCollection<CardLibrary> Libraries { get; }

        ReadOnlyCollection<Card> Cards { get; }

        CardLibrary GetLibrary(Guid libraryId);

        Card GetCard(Guid cardTypeId);

        CardSection GetSection(Guid sectionId);

        SectionField GetField(Guid fieldId);
    }
}
