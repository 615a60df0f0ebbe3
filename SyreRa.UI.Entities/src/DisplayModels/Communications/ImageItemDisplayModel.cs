/*
 * Pairs raw image bytes with a Guid id.
 */
using System;

namespace SyreRa.UI.Entities.DisplayModels.Communications
{
    public class ImageItemDisplayModel
    {
        public byte[] Image { get; set; } 

        public Guid Id { get; set; }
    }
}
