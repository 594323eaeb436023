/*
 * Holds one way of completing a task: a display name, an integer result value, a StatesOperation
 * and a list of additional options. It converts between this form and the stored
 * TaskCompletionOption. The IconIco and Icon getters load icon bytes lazily through
 * GetImageFileData, which fetches the file named by fileId through the context's UserSession and
 * caches them. ToCompletionOption goes the other way: GetStreamWithIcon serializes the icon and
 * WriteIconStream stores it as a new file owned by the task. Without a context there is no
 * session, so nothing loads or writes; without a task nothing is written.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
    using CalleFen.Platform;
    using CalleFen.Platform.ObjectManager;
    using CalleFen.Platform.ObjectModel;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using CalleFen.BackOffice.Helpers;

    /// <summary>
    /// Describes a task completion parameter.
    /// </summary>
    public sealed class TaskCompletionParameter
    {
        /// <summary>
        /// Null when built by the parameterless or TaskSetting constructor; Session then returns
        /// null, which turns off both loading and writing of icon files.
        /// </summary>
        private ObjectContext objectContext;
        private Task task;
        /// <summary>
        /// Stays Guid.Empty unless copied from a TaskCompletionOption or replaced by the id of a
        /// file written in ToCompletionOption; an empty id means there is no file to load.
        /// </summary>
        private Guid fileId;
        private Image image;
        private Icon icon;
        /// <summary>
        /// Cache of the icon file bytes: null means not fetched yet, and an empty array means the
        /// fetch failed and is not retried.
        /// </summary>
        private Byte[] fileData;

        private List<TaskCompletionAdditionalOption> parameterAdditionalOptions = new List<TaskCompletionAdditionalOption>();

        /// <summary>
        /// The icon given here is what IconIco returns, since that getter only loads when icon is
        /// null and fileId stays empty anyway.
        /// </summary>
        internal TaskCompletionParameter(ObjectContext objectContext, Task task, string name, Icon icon, int value, StatesOperation operation)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            if (objectContext == null)
                throw Error.ArgumentNull("objectContext");

            this.task = task;
            this.objectContext = objectContext;
            Name = name;
            this.icon = icon;
            Value = value;
            Operation = operation;
        }

        internal TaskCompletionParameter(ObjectContext objectContext, Task task, string name, Image image, int value, StatesOperation operation)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            if (objectContext == null)
                throw Error.ArgumentNull("objectContext");

            this.task = task;
            this.objectContext = objectContext;
            Name = name;
            this.image = image;
            Value = value;
            Operation = operation;
        }

        /// <summary>
        /// Placeholder with Value -1 and no context or task, so it has no icon and
        /// ToCompletionOption writes no file for it.
        /// </summary>
        internal TaskCompletionParameter()
        {
            this.Name = String.Empty;
            this.Value = -1;
        }

        /// <summary>
        /// Value is always 0 here and Operation keeps its default. taskSetting.Completion and its
        /// TaskCompletionParametersSetting must be set, since Parameters is read from them without
        /// checks.
        /// </summary>
        internal TaskCompletionParameter(TaskSetting taskSetting)
        {
            if(taskSetting == null)
                throw Error.ArgumentNull("taskSetting");

            this.Name = taskSetting.Name;
            this.Value = 0;
            AddOptions(CreateAdditionalOptions(taskSetting.Completion.TaskCompletionParametersSetting.Parameters));
        }

        /// <summary>
        /// No task is given, so a later ToCompletionOption writes nothing: WriteIconStream returns
        /// Guid.Empty and the option keeps the IconFileId it was built from.
        /// </summary>
        internal TaskCompletionParameter(ObjectContext objectContext, TaskCompletionOption taskCompletionOption)
        {
            if (objectContext == null)
                throw Error.ArgumentNull("objectContext");

            if (taskCompletionOption == null)
                throw Error.ArgumentNull("taskCompletionOption");

            this.objectContext = objectContext;

            fileId = taskCompletionOption.IconFileId;
            Name = taskCompletionOption.Name;
            Value = taskCompletionOption.Value;
            Operation = taskCompletionOption.Operation;

            // AddRange enumerates the lazy Select once here, so each option object is created once
            // and not on every read of AdditionalOptions.
            AddOptions(CreateAdditionalOptions(taskCompletionOption.AdditionalFields));

        }

        /// <summary>
        /// Gets task completion additional options
        /// </summary>
        public IEnumerable<TaskCompletionAdditionalOption> AdditionalOptions
        {
            get { return parameterAdditionalOptions; }
        }


        /// <summary>
        /// Gets window task completion parameter icon as .ico file
        /// </summary>
        public Icon IconIco
        {
            get
            {
                // Loads only while icon is null. An ArgumentException from the Icon constructor is
                // ignored silently and other errors are traced. Either way icon stays null, so a
                // later read tries again, reusing the cached bytes.
                if (icon == null)
                {
                    try
                    {
                        Stream stream = GetImageFileData();
                        if (stream != null)
                        {
                            icon = new Icon(stream);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Unable to construct icon, leave icon empty
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Unable to load icon in task completion parameter: " + ex.ToString());
                    }
                }

                return icon;
            }
        }

        /// <summary>
        /// Gets task completion parameter icon as image
        /// </summary>
        public Image Icon
        {
            get
            {
                if (image == null)
                {
                    try
                    {
                        Stream stream = GetImageFileData();
                        if (stream != null)
                        {
                            // An Image supplied by the second constructor is returned unchanged.
                            // Otherwise the image is decoded from the same file bytes that IconIco
                            // uses, each getter reading its own new MemoryStream.
                            image = Image.FromStream(stream);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Unable to construct icon, leave icon empty
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Unable to load icon in task completion parameter: " + ex.ToString());
                    }
                }

                return image;
            }
        }

        /// <summary>
        /// Gets task completion parameter display caption
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets task completion result state.
        /// </summary>
        public int Value { get; private set; }

        /// <summary>
        /// Gets task completion parameter operation.
        /// </summary>
        public StatesOperation Operation { get; private set; }

        private UserSession Session
        {
            get
            {
                if(objectContext == null)
                {
                    return null;
                }

                return objectContext.GetService<UserSession>();
            }
        }

        private Stream GetImageFileData()
        {
            // The file is fetched at most once: only while fileData is null, and only with a
            // session and a non-empty fileId.
            if (fileData == null && Session != null && fileId != Guid.Empty)
            {
                try
                {
                    fileData = FileHelper.GetFileDataAsArray(Session, fileId);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Unable to load icon file in task completion parameter: " + ex.ToString());
                    // The empty array marks the failure, so the null test above keeps later calls
                    // from asking the file manager again.
                    fileData = new Byte[0];
                }
            }

            if (fileData == null || fileData.Length == 0)
            {
                return null;
            }

            return new MemoryStream(fileData);
        }

        internal void AddOptions(IEnumerable<TaskCompletionAdditionalOption> options)
        {
            parameterAdditionalOptions.AddRange(options);
        }

        internal TaskCompletionAdditionalOption AddOption(Guid sectionId, String field, Boolean required, Boolean? showDialog)
        {
            TaskCompletionAdditionalOption taskCompletionAdditionalOption = new TaskCompletionAdditionalOption(sectionId, field, required, showDialog);
            parameterAdditionalOptions.Add(taskCompletionAdditionalOption);

            return taskCompletionAdditionalOption;
        }

        /// <summary>
        /// Copies name, value and operation, stores the icon as a new file, then converts each
        /// additional option. Icon errors are traced and skipped, so the additional fields are
        /// still added.
        /// </summary>
        internal TaskCompletionOption ToCompletionOption()
        {
            var taskCompletionOption = new TaskCompletionOption()
            { 
                Name = Name,
                Value = Value,
                Operation = Operation
            };
            try
            {
                // Reading IconIco first triggers the lazy load. If it yields an icon,
                // GetStreamWithIcon saves that icon and ignores the Image.
                if (IconIco != null || Icon != null)
                {
                    string fileName = Guid.NewGuid().ToString();
                    using (var iconFileData = GetStreamWithIcon())
                    {
                        Guid writtenFileId = WriteIconStream(iconFileData, fileName);

                        // Adopts the written file so later reads use it; if writing failed the
                        // existing file id is kept.
                        if (writtenFileId != Guid.Empty)
                        {
                            fileId = writtenFileId;
                            fileData = iconFileData.ToArray();
                        }
                        // Example: an object built from an option with file A and no task writes
                        // nothing, so IconFileId is A again. With a task and a session it becomes
                        // the new file's id.
                        taskCompletionOption.IconFileId = fileId;
                    }
                }
            }
            catch(Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
            

            foreach(var parameterAdditionalOption in AdditionalOptions)
            {
                taskCompletionOption.AdditionalFields.Add(parameterAdditionalOption.ToAdditionalField());
            }

            return taskCompletionOption;
        }

        private Guid WriteIconStream(Stream inputStream, string fileName)
        {
            Guid result = Guid.Empty;

            // Writing needs a session, the owning task, and the context to resolve the task's card
            // id; otherwise Guid.Empty is returned and the caller keeps its old file id.
            if(Session != null && task != null && objectContext != null)
            {
                FileData file = Session.FileManager.CreateFile(fileName);
                file.OwnerCardId = objectContext.GetObjectRef(task).Id;
                //File can be blocked with anti virus programs
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        using (Stream outputStream = file.OpenWriteStream())
                        {
                            inputStream.CopyTo(outputStream);
                            outputStream.Flush();
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.ToString());
                        // A failed copy leaves the input advanced, so the position is reset;
                        // without this, a retry would copy only the remaining bytes.
                        inputStream.Position = 0;
                        continue;
                    }
                    break;
                }
                result = file.Id;
            }

            return result;
        }

        private MemoryStream GetStreamWithIcon()
        {
            // Prefers the .ico form. An Image is saved in its own raw format when an encoder
            // exists, and otherwise as PNG, for example a bitmap drawn in memory, whose format has
            // no encoder. With neither icon nor image the stream stays empty.
            MemoryStream outputStream = new MemoryStream();
            if (IconIco != null)
            {
                IconIco.Save(outputStream);
            }
            else if (Icon != null)
            {
                var encoder = ImageCodecInfo.GetImageEncoders().FirstOrDefault(enc => enc.FormatID == Icon.RawFormat.Guid);
                if (encoder != null)
                {
                    Icon.Save(outputStream, encoder, null);
                }
                else
                {
                    Icon.Save(outputStream, ImageFormat.Png);
                }
            }

            outputStream.Position = 0;
            return outputStream;
        }

        /// <summary>
        /// Both overloads return a deferred Select; the options are created when AddOptions
        /// enumerates the result.
        /// </summary>
        private IEnumerable<TaskCompletionAdditionalOption> CreateAdditionalOptions(IEnumerable<TaskCompletionOptionAdditionalField> taskCompletionAdditionalFields)
        {
            return taskCompletionAdditionalFields.Select(additionalField => new TaskCompletionAdditionalOption(additionalField));
        }

        private IEnumerable<TaskCompletionAdditionalOption> CreateAdditionalOptions(IEnumerable<TaskCompletionParameterItemSetting> completionParametersCollection)
        {
            return completionParametersCollection.Select(completionParameterItem => new TaskCompletionAdditionalOption(completionParameterItem));
        }
    }
}
