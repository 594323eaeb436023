/*
 * A category attribute whose display name is looked up in the resources under "Category_" followed
 * by the category; a missing resource yields an empty string instead of null.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace CalleFen.Platform
{
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class ResCategoryAttribute : CategoryAttribute
  {
    public ResCategoryAttribute(string category) : base(category) { }

    protected override string GetLocalizedString(string value)
    {
      // ResourceManager резолвит ресурс в соответствии с CurrentUICulture
      var str = Resources.ResourceManager.GetString("Category_" + value);
      return (str != null) ? str : string.Empty;
    }
  }
}
