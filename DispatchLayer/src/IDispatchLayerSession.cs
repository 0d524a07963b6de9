/*
 * Contract for a session that holds an Autofac container and settings, and resolves services by
 * type, by generic type, or by name with a parameter.
 */
using Autofac;
using DispatchLayer.Contracts;
using System;

namespace DispatchLayer
{
    public interface IDispatchLayerSession
    {
        IContainer Container { get; set; }
        IDispatchLayerSettings Settings { get; set; }

        void Dispose();
        Object GetService(Type typetoGet);
        T GetService<T>();
        T GetService<T>(string name, Object parameter);
    }
}
