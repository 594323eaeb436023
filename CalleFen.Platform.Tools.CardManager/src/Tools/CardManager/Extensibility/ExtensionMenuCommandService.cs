/*
 * Extends the design-time menu command service so that menus and button images come from a command
 * table stored as embedded XML resources. LoadCommandResources fills the table that
 * GetCommandItems and GetCommandImage read from. It first deserializes the XML into the shared
 * CommandTable, then gives each bitmap entry an ImageList cut from a bitmap strip. Each resource
 * is looked up in the given assembly first, then in a satellite assembly for the current UI
 * culture or its parent. Context-menu requests are passed on to the main form.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;
using systemKeys = System.Windows.Forms.Keys;
using Bitmap = System.Drawing.Bitmap;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.Tools.CardManager.Extensibility.Commands;

namespace CalleFen.Platform.Tools.CardManager.Extensibility
{
    internal sealed class ExtensionMenuCommandService: MenuCommandService
    {
        public ExtensionMenuCommandService(MainForm mainForm)
            : base(mainForm)
        {
            // Kept only so ShowContextMenu can hand display over to the form.
            this.mainForm = mainForm;
            // One table per service; each LoadCommandResources call reads into it.
            commandTable = new CommandTable();
        }

        private readonly MainForm mainForm;
        private readonly CommandTable commandTable;

        /// <summary>
        /// Static, so the serializer for the command table schema type is built once and shared by
        /// all instances.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(CalleFen.Platform.Xml.Schemas.CommandTable));

        #region MenuCommandService Members
        /// <summary>
		/// Отображает контекстное меню в указанной позиции.
		/// </summary>
		/// <param name="menuID">Identifies the menu to display.</param>
		/// <param name="x">The X coordinate at which to display the menu.</param>
		/// <param name="y">The Y coordinate at which to display the menu.</param>
        public override void ShowContextMenu(CommandID menuID, int x, int y)
        {
            #region Parameters Validation
            if (menuID == null)
            {
                throw Error.ArgumentNull("menuID");
            }
            #endregion

            // The form owns the menus, so it shows the menu at the given coordinates.
            mainForm.ShowContextMenu(menuID, x, y);
        }
        #endregion

        #region Public Members
        /// <summary>
		/// Возвращает информацию о командах элементов основного меню.
		/// </summary>
		/// <param name="menuID">Идентифицирует меню, команды элементов которого следует возвратить.</param>
		/// <returns>Объект <see cref="List{CommandTableItem}"/>, содержащий информацию о командах элементов указанного меню.</returns>
		public List<CommandTableItem> GetCommandItems(CommandID menuID, MenuType menuType)
        {
            #region Parameters Validation
            if (menuID == null)
            {
                throw Error.ArgumentNull("menuID");
            }
            #endregion

			return commandTable.GetChildCommandItems(menuID, menuType);
		}

        /// <summary>
		/// Возвращает изображение кнопки.
		/// </summary>
        /// <param name="commandButton">Кнопка команды.</param>
		/// <returns>Объект <see cref="Image"/>, содержащий изображение кнопки. Если изображение отсутствует, метод возвращает null.</returns>
		public Image GetCommandImage(CommandButton commandButton)
		{
            #region Parameters Validation
            if (commandButton == null)
            {
                throw Error.ArgumentNull("commandButton");
            }
            #endregion

            // Icon IDs count from 1 and ImageList indexes from 0, so icon ID 3 takes the third
            // image of the strip, index 2. A null result covers both an unknown bitmap and one
            // whose strip failed to load.
            CommandBitmap commandBitmap = commandTable.GetCommandBitmap(commandButton.Icon);
            if (commandBitmap != null && commandBitmap.ImageList != null)
			{
				return commandBitmap.ImageList.Images[commandButton.Icon.ID - 1];
			}

			return null;
		}

		/// <summary>
		/// Загружает ресурсы расширения.
		/// </summary>
		/// <param name="assembly">Сборка, содержащая ресурсы.</param>
		/// <param name="resNamespace">Пространство имен, в котором находится ресурс.</param>
		/// <param name="resName">Имя ресурса.</param>
		public void LoadCommandResources(Assembly assembly, string resNamespace, string resName)
		{
            #region Parameters Validation
            if (resNamespace == null)
            {
                throw Error.ArgumentNull("resNamespace");
            }

            if (resName == null)
            {
                throw Error.ArgumentNull("resName");
            }
            #endregion

            // A null assembly means the assembly that contains this code.
            if (assembly == null)
            {
                assembly = Assembly.GetExecutingAssembly();
            }

            // The resource name is the namespace and the file name joined by a dot, so "Ns" and
            // "Menu.xml" give "Ns.Menu.xml".
            Stream stream = LoadResourceStream(assembly, resNamespace, resName);
            if (stream == null)
            {
                throw new System.Resources.MissingManifestResourceException();
            }

            commandTable.Read((CalleFen.Platform.Xml.Schemas.CommandTable)serializer.Deserialize(stream));
            // Images are looked up in the same assembly and namespace as the XML.
            LoadCommandImages(assembly, resNamespace);
        }

        private void LoadCommandImages(Assembly assembly, string resNamespace)
        {
            foreach (CommandBitmap commandBitmap in commandTable.GetCommandBitmaps())
            {
                // Entries that already have images from an earlier call are skipped, so repeated
                // loads don't rebuild them.
                if (commandBitmap.ImageList == null)
                {
                    // A missing image resource throws, just as a missing XML resource does.
                    Stream stream = LoadResourceStream(assembly, resNamespace, commandBitmap.HRef);
                    if (stream == null)
                    {
                        throw new System.Resources.MissingManifestResourceException();
                    }

                    // A bitmap that cannot be decoded is ignored. Its ImageList stays null, so its
                    // button shows no image.
                    try
                    {
                        ImageList imageList = new ImageList();
                        // AddStrip cuts the bitmap into images of the list's ImageSize, 16 by 16
                        // by default, so a strip 48 pixels wide yields three icons.
                        imageList.Images.AddStrip(new Bitmap(stream));
                        commandBitmap.ImageList = imageList;
                    }
                    catch
                    {
                    }
                }
            }
        } 

        private static Stream LoadResourceStream(Assembly assembly, string resNamespace, string resName)
        {
            // Try the main assembly
            Stream stream = assembly.GetManifestResourceStream(resNamespace + "." + resName);
            // The satellite assembly is tried only when the main assembly lacks the resource, and
            // its result may also be null.
            if (stream == null) 
            {
                // Try the culture assembly
                Assembly resourceAssembly = LoadResourceAssembly(assembly);
                if (resourceAssembly != null)
                {
                    stream = resourceAssembly.GetManifestResourceStream(resNamespace + "." + resName);
                }
            }

            return stream;
        }

        /// <summary>
        /// GetSatelliteAssembly throws when no satellite exists, so each attempt is caught. It
        /// tries the current UI culture and then its parent, for example "ru-RU" and then "ru", and
        /// returns null when both fail.
        /// </summary>
        private static Assembly LoadResourceAssembly(Assembly assembly)
        {
            try
            {
                return assembly.GetSatelliteAssembly(CultureInfo.CurrentUICulture);
            }
            catch
            {
            }

            try
            {
                return assembly.GetSatelliteAssembly(CultureInfo.CurrentUICulture.Parent);                
            }
            catch
            {
            }

            return null;
        }
        #endregion
   }
}
