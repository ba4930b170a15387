// Stand-in for the Owin package (no registry here serves it): the one interface that
// Microsoft.Owin and SignalR bind to, public-signed with that package's public key.
using System;
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }

        IAppBuilder Use(object middleware, params object[] args);

        object Build(Type returnType);

        IAppBuilder New();
    }
}
