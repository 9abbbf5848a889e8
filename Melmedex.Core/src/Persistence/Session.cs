using System;

namespace Melmedex.Core.Persistence
{
    /// <summary>One run of the program: when it started and the folder its temporary files go to.</summary>
    public class Session
    {
        public Session()
        {
            Started = DateTime.Now;
            Id = Guid.NewGuid().ToString("N");
        }

        public string Id { get; private set; }
        public DateTime Started { get; private set; }
    }
}
