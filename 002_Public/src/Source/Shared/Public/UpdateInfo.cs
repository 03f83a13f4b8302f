/*
 * Update record. Id is fixed at construction, and version, description, file name, URL and an
 * optional date stay settable.
 */
using System;

namespace Shared.Public
{
    public class UpdateInfo
    {
        public UpdateInfo(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }

        public string Version { get; set; }

        public string Description { get; set; }

        public string FileName { get; set; }

        public string Url { get; set; }

        public DateTime? Date { get; set; }
    }
}
