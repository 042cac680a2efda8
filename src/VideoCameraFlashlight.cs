/*
 * Drives the camera lamp as a flashlight by recording video with the lamp enabled, reaching the
 * camera types through reflection on the Microsoft.Phone.Media.Extended assembly. Initialize
 * creates the primary camera, caches the MethodInfo objects for the lamp property and the
 * recording calls, and attaches a hidden CameraVisualizer to the supplied grid. The camera counts
 * as initialized only after its Initialized event sets the flags. TurnOn and TurnOff then switch
 * lamp and recording together, with retries. DisposeFlash switches off, releases the camera and
 * clears every cached reference.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace SystemView
{
    public class VideoCameraFlashlight : Flashlight, IDisposable
    {
        private MethodInfo addInitializedMethod;
        private UIElement cameraVisualizerUIElement;
        private MethodInfo disposeMethod;
        /// <summary>
        /// One shared argument array for every parameterless reflective call.
        /// </summary>
        private object[] emptyParameters = new object[0];
        private Assembly mediaExtendedAssembly;
        private MethodInfo isRecodingMethod;
        private MethodInfo lambGetMethod;
        private MethodInfo lambSetMethod;
        private Grid mainPanel;
        private MethodInfo startRecordingMethod;
        private MethodInfo stopRecordingMethod;
        private object videoCamera;
        private EventHandler videoCameraInitialized;

        /// <summary>
        /// The grid receives the camera visualizer in Initialize and loses it again in
        /// DisposeFlash.
        /// </summary>
        public VideoCameraFlashlight(Grid MainPanel)
        {
            this.mainPanel = MainPanel;
        }

        public void Dispose()
        {
            this.DisposeFlash();
        }

        public override void DisposeFlash()
        {
            // Switches off first and ignores errors, so a failing lamp call cannot stop the
            // release below.
            if (this.lighton)
            {
                try
                {
                    this.TurnOff();
                }
                catch (Exception)
                {
                }
            }
            try
            {
                // If the camera was never created, disposeMethod is null and this call throws. The
                // catch logs it, and the flags and references below are left as they were.
                this.disposeMethod.Invoke(this.videoCamera, this.emptyParameters);
                this.mainPanel.Children.Remove(this.cameraVisualizerUIElement);
                Interlocked.Exchange(ref this.initializing, 0);
                Interlocked.Exchange(ref this.initialized, 0);
                this.lighton = false;
                this.mediaExtendedAssembly = null;
                this.videoCamera = null;
                this.cameraVisualizerUIElement = null;
                this.lambSetMethod = null;
                this.lambGetMethod = null;
                this.startRecordingMethod = null;
                this.stopRecordingMethod = null;
                this.isRecodingMethod = null;
                this.addInitializedMethod = null;
                this.disposeMethod = null;
                GC.Collect();
            }
            catch (Exception exception2)
            {
                this.LogException(exception2, " in VC Dispose.");
            }
        }

        public override bool Initialize()
        {
            // Proceeds only when not yet initialized and this caller wins the 0-to-1 swap of
            // initializing. Otherwise it returns true at once, so true means ready or under way,
            // not that the lamp can be used yet.
            if ((this.initialized == 0) && (Interlocked.CompareExchange(ref this.initializing, 1, 0) == 0))
            {
                try
                {
                    this.videoCameraInitialized = new EventHandler(this.VideoCamera_Initialized);
                    this.mediaExtendedAssembly = Assembly.Load("Microsoft.Phone.Media.Extended, Version=7.0.0.0, Culture=neutral, PublicKeyToken=24eec0d8c86cda1e");
                    Type type = this.mediaExtendedAssembly.GetType("Microsoft.Phone.CameraSource");
                    // Reads the underlying value of the PrimaryCamera enum member and converts it
                    // back into the CameraSource enum type to pass to the constructor.
                    int num = (int)type.GetField("PrimaryCamera").GetValue(type);
                    object obj2 = Enum.ToObject(type, num);
                    Type type2 = this.mediaExtendedAssembly.GetType("Microsoft.Phone.VideoCamera");
                    this.videoCamera = type2.GetConstructor(new Type[] { type }).Invoke(new object[] { obj2 });
                    type2.GetMethods();
                    // The LampEnabled accessors are cached so TurnOn, TurnOff and IsLightOn can
                    // set and read the lamp.
                    PropertyInfo info = type2.GetProperty("LampEnabled");
                    this.lambSetMethod = info.GetSetMethod();
                    this.lambGetMethod = info.GetGetMethod();
                    this.disposeMethod = type2.GetMethod("Dispose");
                    this.startRecordingMethod = type2.GetMethod("StartRecording");
                    this.stopRecordingMethod = type2.GetMethod("StopRecording");
                    this.isRecodingMethod = type2.GetMethod("get_IsRecording");
                    this.addInitializedMethod = type2.GetMethod("add_Initialized");
                    // Subscribes VideoCamera_Initialized through the event's add accessor; the
                    // flags change to initialized only when the camera raises that event.
                    this.addInitializedMethod.Invoke(this.videoCamera, new object[] { this.videoCameraInitialized });
                    Type type3 = this.mediaExtendedAssembly.GetType("Microsoft.Phone.CameraVisualizer");
                    MethodInfo info2 = type3.GetMethod("SetSource");
                    object obj3 = type3.GetConstructor(Type.EmptyTypes).Invoke(null);
                    this.cameraVisualizerUIElement = (UIElement)obj3;
                    // The visualizer is collapsed so nothing is shown, but it is still added to
                    // the grid and given the camera as its source.
                    this.cameraVisualizerUIElement.Visibility = Visibility.Collapsed;
                    this.mainPanel.Children.Add(this.cameraVisualizerUIElement);
                    info2.Invoke(obj3, new object[] { this.videoCamera });
                }
                catch (Exception exception)
                {
                    // On any failure the camera is released and both flags go back to 0, so a
                    // later call starts again from scratch.
                    this.LogException(exception, " in VC init.");
                    this.DisposeFlash();
                    // Reset here as well, because DisposeFlash stops at its first failing call,
                    // which happens when initialization failed before the dispose method was
                    // found.
                    Interlocked.Exchange(ref this.initializing, 0);
                    Interlocked.Exchange(ref this.initialized, 0);
                    return false;
                }
            }
            return true;
        }

        public override bool IsLightOn()
        {
            try
            {
                // The lamp counts as on only when recording and LampEnabled are both true.
                bool flag = (bool)this.isRecodingMethod.Invoke(this.videoCamera, this.emptyParameters);
                bool flag2 = (bool)this.lambGetMethod.Invoke(this.videoCamera, this.emptyParameters);
                return (flag && flag2);
            }
            catch (Exception)
            {
            }
            // If the reflective calls fail, for example after disposal has cleared the MethodInfo
            // fields, the last state this object recorded is returned instead.
            return this.lighton;
        }

        public override void TurnOff()
        {
            // Does nothing until the camera has raised Initialized.
            if (this.initialized == 1)
            {
                try
                {
                    this.lambSetMethod.Invoke(this.videoCamera, new object[] { false });
                    this.stopRecordingMethod.Invoke(this.videoCamera, this.emptyParameters);
                    this.lighton = false;
                }
                catch (Exception exception)
                {
                    this.LogException(exception, " in VC Turn off.");
                    // Up to five more attempts, 200 ms apart and blocking the calling thread,
                    // stopping at the first success; if all of them fail, lighton keeps its
                    // previous value.
                    for (int i = 0; i < 5; i++)
                    {
                        try
                        {
                            Thread.Sleep(200);
                            this.lambSetMethod.Invoke(this.videoCamera, new object[] { false });
                            this.stopRecordingMethod.Invoke(this.videoCamera, this.emptyParameters);
                            this.lighton = false;
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
                try
                {
                    // Storage cleanup with argument 3 runs on a thread-pool thread after each
                    // switch-off, whether or not the lamp calls succeeded.
                    ThreadPool.QueueUserWorkItem(delegate(object abc)
                    {
                        Common.CleanStorageRoot(3);
                    });
                }
                catch (Exception)
                {
                }
            }
        }

        public override void TurnOn()
        {
            if (this.initialized == 1)
            {
                try
                {
                    // The lamp is enabled first and recording started second; lighton becomes true
                    // only if both calls succeed.
                    this.lambSetMethod.Invoke(this.videoCamera, new object[] { true });
                    this.startRecordingMethod.Invoke(this.videoCamera, this.emptyParameters);
                    this.lighton = true;
                }
                catch (Exception exception)
                {
                    this.LogException(exception, " in VC Turn On.");
                    // Same retry scheme as TurnOff: up to five tries at 200 ms intervals.
                    for (int i = 0; i < 5; i++)
                    {
                        try
                        {
                            Thread.Sleep(200);
                            this.lambSetMethod.Invoke(this.videoCamera, new object[] { true });
                            this.startRecordingMethod.Invoke(this.videoCamera, this.emptyParameters);
                            this.lighton = true;
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private void VideoCamera_Initialized(object sender, EventArgs e)
        {
            // Runs when the camera reports it is ready. It clears initializing, sets initialized
            // so TurnOn and TurnOff take effect, and then raises the base Initialized callback
            // with null arguments.
            Interlocked.Exchange(ref this.initializing, 0);
            Interlocked.Exchange(ref this.initialized, 1);
            this.OnInitialized(null);
        }
    }
}
