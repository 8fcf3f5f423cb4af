/*
 * Combines ILifetime<RenderContext> and IDisposable with a parameterless Render call for drawable
 * items.
 */
using System;

namespace SBFastGraphics.Internal.Interfaces
{
   internal interface IRenderable : ILifetime<RenderContext>, IDisposable
   {
      void Render();
   }
}
