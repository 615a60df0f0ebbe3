/*
 * Returns a list of MediaLabels, which stays null unless the sender fills it.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Shared
{
    public class PhotoLabelsResponse
    {
        public List<MediaLabels> Labels { get; set; }
    }
}
