/*
 * Returns one page of MobilePhoto items along with the page number it covers.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Projects.Photos
{
    public class PhotoListResponse
    {
        public List<MobilePhoto> Photos { get; set; }
        public int PageNumber { get; set; }
    }
}
