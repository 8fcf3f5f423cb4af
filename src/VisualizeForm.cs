/*
 * Runs a window that drains a shared queue of messages and draws the resulting scene with
 * Direct2D. A one-shot timer starts StartUpTick, which loops inside a single timer event: it takes
 * the queued batch, applies each message through ProcessMessage, pumps window events and draws a
 * frame. Renderables and resources live in Storage, keyed by name, and survive handle loss. Render
 * targets and brushes live in DeviceDependentResources, created when the handle is created and
 * freed when it is destroyed, with stored items set up again against the new contexts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using SBFastGraphics.Internal.Interfaces;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;
using Color = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.ColorF;

namespace SBFastGraphics.Internal
{
	internal sealed class VisualizeForm : Form
	{
		/// <summary>
		/// Holds the device-independent scene: background colour plus the named renderables and
		/// resources. It outlives any render target.
		/// </summary>
		private sealed class Storage : BaseDisposable
		{
			public Color Background;
			protected override void OnDispose()
			{
				Renderable.SafeDispose();
				Resource.SafeDispose();
			}
			public readonly LifetimeContainer<IRenderable, RenderContext> Renderable = new LifetimeContainer<IRenderable, RenderContext>();
			public readonly LifetimeContainer<IResource, ResourceContext> Resource = new LifetimeContainer<IResource, ResourceContext>();
		}
		/// <summary>
		/// Groups what is tied to the current window handle; the contexts handed to stored items
		/// are built around its render target.
		/// </summary>
		private sealed class DeviceDependentResources : BaseDisposable
		{
			public readonly HwndRenderTarget RenderTarget;
			public readonly SolidColorBrush DefaultBrush;
			public readonly RenderContext RenderContext;
			public readonly ResourceContext ResourceContext;
			public DeviceDependentResources(D2DFactory d2DFactory, DWriteFactory dWriteFactory, ImagingFactory imagingFactory, HwndRenderTarget renderTarget, LifetimeContainer<IResource, ResourceContext> resources)
			{
				RenderTarget = renderTarget;
				// Opaque white, used for the timing overlay and handed to RenderContext.
				DefaultBrush = renderTarget.CreateSolidColorBrush(new Color(1, 1, 1, 1));
				RenderContext = new RenderContext(d2DFactory, dWriteFactory, RenderTarget, DefaultBrush, resources);
				ResourceContext = new ResourceContext(d2DFactory, dWriteFactory, imagingFactory, renderTarget);
			}
			protected override void OnDispose()
			{
				RenderTarget.SafeDispose();
				DefaultBrush.SafeDispose();
			}
		}
		private readonly Timer m_startUpTimer;
		private D2DFactory m_d2D;
		private DWriteFactory m_dw;
		private ImagingFactory m_if;
		private Storage m_storage = new Storage();
		private DeviceDependentResources m_ddr;
		private readonly Stopwatch m_stopWatch = new Stopwatch();
		/// <summary>
		/// Set by MarkDirty after each handled message and cleared by DrawScene.
		/// </summary>
		private bool m_isDirty;
		private readonly ConcurrentQueue<IMessage> m_queue;
		/// <summary>
		/// Set by a Terminate message or by closing the window; checked by the StartUpTick loop.
		/// </summary>
		private bool m_terminate;
		/// <summary>
		/// Counts every DrawScene call, including the paint-triggered ones.
		/// </summary>
		private int m_frameCount;
		public VisualizeForm(ConcurrentQueue<IMessage> queue)
		{
			m_queue = queue ?? new ConcurrentQueue<IMessage>();
			MinimumSize = new Size(100, 100);
			// A single-threaded factory suits the model here, where the queue is the only
			// cross-thread link and all drawing stays on the form's thread.
			m_d2D = D2DFactory.CreateFactory(D2DFactoryType.SingleThreaded);
			m_dw = DWriteFactory.CreateFactory(DWriteFactoryType.Isolated);
			m_if = ImagingFactory.Create();
			// The timer fires once the message loop is running; StartUpTick then takes over and
			// does not return until a Terminate message arrives or the window is closed.
			m_startUpTimer = new Timer { Interval = 8 };
			m_startUpTimer.Tick += StartUpTick;
			m_startUpTimer.Enabled = true;
		}

		private void StartUpTick(object sender, EventArgs e)
		{
			// Disabled first so the timer never re-enters this handler while the loop below runs.
			m_startUpTimer.Enabled = false;
			while (!m_terminate)
			{
				Queue<IMessage> messages;
				// Messages are handled only in batches that DetachQueue returns, in the order they
				// were queued.
				if (m_queue.DetachQueue(out messages))
				{
					if (messages != null)
					{
						foreach (var msg in messages)
						{
							if (msg != null)
							{
								// A message that throws is dropped, and the rest of the batch
								// still runs.
								try
								{
									ProcessMessage(msg);
								}
								catch (Exception)
								{
									// Message handling failed, skip to next
								}
							}
						}
					}
				}
				// Pumps window messages so that painting, resizing and closing work while this
				// handler holds the thread; closing can set m_terminate here.
				Application.DoEvents();
				// Re-checked after DoEvents so that no frame is drawn once closing has begun.
				if (!m_terminate)
				{
					DrawScene();
				}
			}
			// Abort marks the close as loop-ended for whoever shows the form.
			DialogResult = DialogResult.Abort;
			Close();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Repaints always redraw the full scene, whatever the dirty flag says.
			DrawScene();
		}

		/// <summary>
		/// The StartUpTick loop redraws every pass without checking this flag.
		/// </summary>
		public void DrawSceneIfDirty()
		{
			if (m_isDirty)
			{
				DrawScene();
			}
		}

		private void MarkDirty()
		{
			m_isDirty = true;
		}

		private void DrawScene()
		{
			++m_frameCount;
			// Timing starts on the 60th frame, so the overlay ignores start-up frames. At frame
			// 180 after 2.00 s, it shows "2.00s, #120, 60FPS".
			if (m_frameCount >= 60 && !m_stopWatch.IsRunning)
			{
				m_stopWatch.Start();
			}
			m_isDirty = false;
			var resources = m_ddr;
			// Null while the window has no handle; the frame counter still advances then.
			if (resources != null)
			{
				var renderTarget = resources.RenderTarget;
				// EndDraw sits in finally so that every BeginDraw is closed even if a Render
				// throws.
				renderTarget.BeginDraw();
				try
				{
					renderTarget.Clear(m_storage.Background);
					var elapsedTime = m_stopWatch.Elapsed.TotalSeconds;
					// Shapes draw in the container's enumeration order, so later ones paint over
					// earlier ones.
					foreach (var r in m_storage.Renderable)
					{
						r.Render();
					}
					if (m_stopWatch.IsRunning)
					{
						// The text format is created for each frame and disposed with its layout;
						// the layout box takes the form size in pixels.
						using (var textFormat = m_dw.CreateTextFormat("Courier New", 16))
						using (var textLayout = m_dw.CreateTextLayout("{0:0.00}s, #{1:0}, {2:0}FPS".FormatWith(elapsedTime, m_frameCount - 60, (m_frameCount - 60)/elapsedTime), textFormat, Width, Height))
						{
							// Drawn last, at the top-left corner, so it sits over the scene.
							renderTarget.DrawTextLayout(new Point2F(), textLayout, resources.DefaultBrush);
						}
					}
				}
				finally
				{
					renderTarget.EndDraw();
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		/// <summary>
		/// Closing the window with its close button ends the loop, as a Terminate message does.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			m_terminate = true;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			var resources = m_ddr;
			if (resources != null)
			{
				// Keeps the target's pixel size equal to the client area; WindowSize messages
				// reach here through the Size setter.
				resources.RenderTarget.Resize(GetPixelSize());
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			CreateDeviceDependentResources();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			FreeDeviceDependentResources();
		}

		private void CreateDeviceDependentResources()
		{
			// With 96 DPI, device-independent units equal pixels, so message coordinates are pixel
			// positions; alpha is ignored for the window surface.
			var props = new RenderTargetProperties(RenderTargetType.Default, new PixelFormat(Microsoft.WindowsAPICodePack.DirectX.Graphics.Format.Unknown, AlphaMode.Ignore), 96.0f, 96.0f, RenderTargetUsages.None, Microsoft.WindowsAPICodePack.DirectX.Direct3D.FeatureLevel.Default);
			var hwnd_props = new HwndRenderTargetProperties(Handle, GetPixelSize(), PresentOptions.None);
			var renderTarget = m_d2D.CreateHwndRenderTarget(props, hwnd_props);
			// Aliased shapes and text give hard pixel edges.
			renderTarget.AntiAliasMode = AntiAliasMode.Aliased;
			renderTarget.TextAntiAliasMode = TextAntiAliasMode.Aliased;
			m_ddr = new DeviceDependentResources(m_d2D, m_dw, m_if, renderTarget, m_storage.Resource);
			// Resources are set up before renderables, because the RenderContext the renderables
			// get wraps the resource container.
			foreach (var resource in m_storage.Resource)
			{
				resource.Setup(m_ddr.ResourceContext);
			}
			foreach (var renderable in m_storage.Renderable)
			{
				renderable.Setup(m_ddr.RenderContext);
			}
		}

		/// <summary>
		/// Uses the client area, without the border, which is where the target draws.
		/// </summary>
		private SizeU GetPixelSize()
		{
			return new SizeU((uint) ClientSize.Width, (uint) ClientSize.Height);
		}

		private void FreeDeviceDependentResources()
		{
			// Items are torn down before the target they used is disposed; they stay stored so
			// that the next CreateDeviceDependentResources can set them up again.
			m_storage.Resource.TearDown();
			m_storage.Renderable.TearDown();
			m_ddr.SafeDispose();
			m_ddr = null;
		}

		private void AddRenderable(string name, IRenderable renderable)
		{
			// Uses m_ddr, so it relies on the handle, and with it the device-dependent resources,
			// existing when a shape message is handled.
			m_storage.Renderable.AddOrReplace(name, renderable, m_ddr.RenderContext);
		}
		
		private void AddResource(string name, IResource resource)
		{
			m_storage.Resource.AddOrReplace(name, resource, m_ddr.ResourceContext);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if(disposing)
			{
				FreeDeviceDependentResources();
				m_storage.SafeDispose();
				m_if.SafeDispose();
				m_dw.SafeDispose();
				m_d2D.SafeDispose();
				m_storage = null;
				m_if = null;
				m_dw = null;
				m_d2D = null;
			}
		}

		private void ProcessMessage_RemoveResource(ref RemoveResource msg)
		{
			m_storage.Resource.Remove(msg.Name);
		}

		private void ProcessMessage_Remove(ref Remove msg)
		{
			m_storage.Renderable.Remove(msg.Name);
		}

		private void ProcessMessage_WindowSize(ref WindowSize msg)
		{
			// Any requested size is clamped up to the 100 x 100 minimum, so zero or negative
			// values give the minimum window; every shape and resource is removed.
			Size = new Size(Math.Max(MinimumSize.Width, msg.Width), Math.Max(MinimumSize.Height, msg.Height));
			// A resize message also clears the scene, so shapes and resources must be sent again
			// after it.
			m_storage.Renderable.RemoveAll();
			m_storage.Resource.RemoveAll();
		}

		private void ProcessMessage_MoveTextBlock(ref MoveTextBlock msg)
		{
			// Find returns null when the name is missing or holds another renderable type, and
			// then the message has no effect.
			var textBlock = m_storage.Renderable.Find<TextBlock>(msg.Name);
			if (textBlock != null)
			{
				textBlock.Opacity = msg.Opacity;
				textBlock.X = msg.X;
				textBlock.Y = msg.Y;
			}
		}

		private void ProcessMessage_GradientStop(ref GradientStop msg)
		{
			// Only resources stored as IGradientBrush accept stops; any other kind under that name
			// is left alone.
			var gradientBrush = m_storage.Resource.Find<IGradientBrush>(msg.Name);
			if (gradientBrush != null)
			{
				gradientBrush.AddGradientStop(msg);
			}
		}

		private void ProcessMessage_WindowBackground(ref WindowBackground msg)
		{
			m_storage.Background = msg.Color.ParseAsColor();
		}

		private void ProcessMessage_Terminate(ref Terminate msg)
		{
			m_terminate = true;
		}

		private void ProcessMessage_RemoveAll(ref RemoveAll msg)
		{
			m_storage.Renderable.RemoveAll();
		}

		private void ProcessMessage_RemoveAllResources(ref RemoveAllResources msg)
		{
			m_storage.Resource.RemoveAll();
		}

		public void ProcessMessage(IMessage message)
		{
			if (message == null)
			{
				return;
			}
			// Ids with no case fall through silently. Every handled case marks the scene dirty
			// after applying its message.
			switch (message.MessageTypeId)
			{
				case 1:
				{
					var msg = message as RemoveResource;
					if (msg != null)
					{
						ProcessMessage_RemoveResource(ref msg);
						MarkDirty();
					}
					break;
				}
				case 2:
				{
					var msg = message as RemoveAllResources;
					if (msg != null)
					{
						ProcessMessage_RemoveAllResources(ref msg);
						MarkDirty();
					}
					break;
				}
				case 3:
				{
					var msg = message as Remove;
					if (msg != null)
					{
						ProcessMessage_Remove(ref msg);
						MarkDirty();
					}
					break;
				}
				case 4:
				{
					var msg = message as RemoveAll;
					if (msg != null)
					{
						ProcessMessage_RemoveAll(ref msg);
						MarkDirty();
					}
					break;
				}
				case 5:
				{
					var msg = message as WindowSize;
					if (msg != null)
					{
						ProcessMessage_WindowSize(ref msg);
						MarkDirty();
					}
					break;
				}
				case 6:
				{
					var msg = message as WindowBackground;
					if (msg != null)
					{
						ProcessMessage_WindowBackground(ref msg);
						MarkDirty();
					}
					break;
				}
				case 7:
				{
					var msg = message as Line;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 8:
				{
					var msg = message as Rectangle;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 9:
				{
					var msg = message as RoundedRectangle;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 10:
				{
					var msg = message as FilledRoundedRectangle;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 11:
				{
					var msg = message as FilledRectangle;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 12:
				{
					var msg = message as Ellipse;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 13:
				{
					var msg = message as FilledEllipse;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 14:
				{
					var msg = message as Bitmap;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 15:
				{
					var msg = message as TextBlock;
					if (msg != null)
					{
						AddRenderable(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 16:
				{
					var msg = message as MoveTextBlock;
					if (msg != null)
					{
						ProcessMessage_MoveTextBlock(ref msg);
						MarkDirty();
					}
					break;
				}
				case 17:
				{
					var msg = message as LoadBitmapFromFile;
					if (msg != null)
					{
						AddResource(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 18:
				{
					var msg = message as LoadBitmapFromUrl;
					if (msg != null)
					{
						AddResource(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 19:
				{
					var msg = message as SolidBrush;
					if (msg != null)
					{
						AddResource(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 20:
				{
					var msg = message as GradientBrush;
					if (msg != null)
					{
						AddResource(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 21:
				{
					var msg = message as CircularGradientBrush;
					if (msg != null)
					{
						AddResource(msg.Name, msg);
						MarkDirty();
					}
					break;
				}
				case 22:
				{
					var msg = message as GradientStop;
					if (msg != null)
					{
						ProcessMessage_GradientStop(ref msg);
						MarkDirty();
					}
					break;
				}
				case 23:
				{
					var msg = message as Terminate;
					if (msg != null)
					{
						ProcessMessage_Terminate(ref msg);
						// Marked dirty as in every case, though the loop ends before the next
						// frame is drawn.
						MarkDirty();
					}
					break;
				}
			}
		}
	}
}
