using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.CodeDom.Compiler;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
    
    
    internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
    {
        
        #region TEMPLATE
        [System.CodeDom.Compiler.GeneratedCodeAttribute("StencilGenerator", "1.0.0.0")]
        private void register_library_begin(System.IO.TextWriter writer) {
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- CARD LIBRARY: ");
            
            #line 49 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.Name);
            
            #line default
            #line hidden
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n\r\n-- store library definition\r\nEXECUTE ");
            
            #line 53 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.lib_set_info"));
            
            #line default
            #line hidden
            writer.Write("\r\n    @LibraryID = \'");
            
            #line 54 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.Id);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Alias = \'");
            
            #line 55 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.Name);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Version = ");
            
            #line 56 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.Version);
            
            #line default
            #line hidden
            writer.Write(",\r\n    @SysVersion = ");
            
            #line 57 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetBuildNumber());
            
            #line default
            #line hidden
            writer.Write(",\r\n    @ControlInfo = \'");
            
            #line 58 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.ControlInfo);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @MsiProductCode = \'");
            
            #line 59 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetLibraryMsiProductCode(library));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @MsiPackageName = \'");
            
            #line 60 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.MsiPackageName);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Definition = N\'");
            
            #line 61 "Scripts\UserScriptGenerator.stencil"
                writer.Write(EncodeSingleQuotes(GetLibraryDefinition(library)));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Icon = \'");
            
            #line 62 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetLibraryIcon(library));
            
            #line default
            #line hidden
            writer.Write("\'\r\n\r\n--Delimiter\r\nGO\r\n\r\n-- set installer params\r\n");
            
            #line 66 "Scripts\UserScriptGenerator.stencil"
             foreach(Installer i in library.Installers) { installer=i; 
            
            #line default
            #line hidden
            writer.Write("\r\nEXECUTE ");
            
            #line 68 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.lib_set_info_install"));
            
            #line default
            #line hidden
            writer.Write("\r\n    @LibraryID = \'");
            
            #line 69 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.Id);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @MsiProductCode = \'");
            
            #line 70 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetInstallerMsiProductCode(installer));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @MsiPackageName = \'");
            
            #line 71 "Scripts\UserScriptGenerator.stencil"
                writer.Write(installer.MsiPackageName);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @AllUsers = ");
            
            #line 72 "Scripts\UserScriptGenerator.stencil"
                 if(installer.AllUsers) { 
            
            #line default
            #line hidden
            writer.Write("1");
            
            #line 72 "Scripts\UserScriptGenerator.stencil"
                                           } else { 
            
            #line default
            #line hidden
            writer.Write("0");
            
            #line 72 "Scripts\UserScriptGenerator.stencil"
                                                                               }
            
            #line default
            #line hidden
            writer.Write(",\r\n    @ID = \'");
            
            #line 73 "Scripts\UserScriptGenerator.stencil"
                writer.Write(installer.PackageId);
            
            #line default
            #line hidden
            writer.Write("\'\r\n\r\n--Delimiter\r\nGO\r\n");
            
            #line 76 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n-- store strings\r\n");
            
            #line 80 "Scripts\UserScriptGenerator.stencil"
             foreach(LocalizedName n in GetLocalizedNames(library)) { name=n; 
            
            #line default
            #line hidden
            writer.Write("\r\nEXECUTE ");
            
            #line 82 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.string_create"));
            
            #line default
            #line hidden
            writer.Write("\r\n    @ObjID = \'");
            
            #line 83 "Scripts\UserScriptGenerator.stencil"
                writer.Write(name.ObjectId);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @ParentID = \'");
            
            #line 84 "Scripts\UserScriptGenerator.stencil"
                writer.Write(name.ParentId);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @ResNum = ");
            
            #line 85 "Scripts\UserScriptGenerator.stencil"
                writer.Write(name.EnumValue);
            
            #line default
            #line hidden
            writer.Write(",\r\n    @LocaleID = ");
            
            #line 86 "Scripts\UserScriptGenerator.stencil"
                writer.Write(name.LocaleId);
            
            #line default
            #line hidden
            writer.Write(",\r\n    @String = N\'");
            
            #line 87 "Scripts\UserScriptGenerator.stencil"
                writer.Write(EncodeSingleQuotes(name.Name));
            
            #line default
            #line hidden
            writer.Write("\'\r\n\r\n--Delimiter\r\nGO\r\n");
            
            #line 90 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n");
            
            #line 94 "Scripts\UserScriptGenerator.stencil"
             if(IsFullTextSearch() && LibraryHasSearchableCards(library)) { 
            
            #line default
            #line hidden
            writer.Write("\r\n-- remove fulltext objects\r\nIF ((SELECT FULLTEXTSERVICEPROPERTY(\'IsFulltextInstalled\')) = 1) AND\r\n    (OBJECT_ID (\'");
            
            #line 96 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.search_drop_ft_catalog"));
            
            #line default
            #line hidden
            writer.Write("\') IS NOT NULL)\r\nBEGIN\r\n");
            
            #line 98 "Scripts\UserScriptGenerator.stencil"
             foreach(Card c in library.Cards)	{ card=c; 
            
            #line default
            #line hidden
            
            #line 99 "Scripts\UserScriptGenerator.stencil"
                 if (!IsCardFlagSet(card, "NonSearchable")) { 
            
            #line default
            #line hidden
            writer.Write("\r\n    IF (SELECT FULLTEXTCATALOGPROPERTY(\'");
            
            #line 100 "Scripts\UserScriptGenerator.stencil"
                 writer.Write(GetCardFTCatalogName(card));
            
            #line default
            #line hidden
            writer.Write("\', \'ItemCount\')) IS NOT NULL\r\n        EXECUTE ");
            
            #line 101 "Scripts\UserScriptGenerator.stencil"
               writer.Write(GetFullName("system.search_drop_ft_catalog"));
            
            #line default
            #line hidden
            writer.Write(" \'");
            
            #line 101 "Scripts\UserScriptGenerator.stencil"
                                                                 writer.Write(GetCardFTCatalogName(card));
            
            #line default
            #line hidden
            writer.Write("\'\r\n");
            
            #line 102 "Scripts\UserScriptGenerator.stencil"
                 } 
            
            #line default
            #line hidden
            
            #line 103 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\nEND\r\n");
            
            #line 105 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n");
        }
        #endregion
        
        #region TEMPLATE
        [System.CodeDom.Compiler.GeneratedCodeAttribute("StencilGenerator", "1.0.0.0")]
        private void register_library_end(System.IO.TextWriter writer) {
            writer.Write("\r\n");
            
            #line 118 "Scripts\UserScriptGenerator.stencil"
             foreach(Card c in library.Cards) { card=c; 
            
            #line default
            #line hidden
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- CARD DEFINITION: ");
            
            #line 120 "Scripts\UserScriptGenerator.stencil"
                writer.Write(card.Name);
            
            #line default
            #line hidden
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n\r\n-- store card definition\r\nEXECUTE ");
            
            #line 124 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.cardtype_set_info"));
            
            #line default
            #line hidden
            writer.Write(" @CardTypeID=\'");
            
            #line 124 "Scripts\UserScriptGenerator.stencil"
                                                                  writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Alias=\'");
            
            #line 125 "Scripts\UserScriptGenerator.stencil"
                writer.Write(card.Name);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Version=");
            
            #line 126 "Scripts\UserScriptGenerator.stencil"
                writer.Write(card.Version);
            
            #line default
            #line hidden
            writer.Write(",\r\n    @SysVersion=");
            
            #line 127 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetBuildNumber());
            
            #line default
            #line hidden
            writer.Write(",\r\n    @LibraryID=\'");
            
            #line 128 "Scripts\UserScriptGenerator.stencil"
                writer.Write(library.Id);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @ControlInfo = \'");
            
            #line 129 "Scripts\UserScriptGenerator.stencil"
                writer.Write(card.ProgId);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Options=");
            
            #line 130 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetCardOptions(card));
            
            #line default
            #line hidden
            writer.Write(",\r\n    @FetchMode=");
            
            #line 131 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFetchMode(card));
            
            #line default
            #line hidden
            writer.Write(",\r\n    @XMLSchema=N\'");
            
            #line 132 "Scripts\UserScriptGenerator.stencil"
                writer.Write(EncodeSingleQuotes(GetCardXmlSchema(card)));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @XSDSchema=\'");
            
            #line 133 "Scripts\UserScriptGenerator.stencil"
                writer.Write(EncodeSingleQuotes(GetCardXsd(card)));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Icon = \'");
            
            #line 134 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetCardIcon(card));
            
            #line default
            #line hidden
            writer.Write("\'\r\n\r\n-- set card type security\r\nEXECUTE ");
            
            #line 137 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.sec_write_object_sd"));
            
            #line default
            #line hidden
            writer.Write(" 6, \'");
            
            #line 137 "Scripts\UserScriptGenerator.stencil"
                                                                writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\', NULL, ");
            
            #line 137 "Scripts\UserScriptGenerator.stencil"
                                                                                     writer.Write(GetSecurityDescriptorHash(GetSecurityDescriptor(card)));
            
            #line default
            #line hidden
            writer.Write(", \'");
            
            #line 137 "Scripts\UserScriptGenerator.stencil"
                                                                                                                                                             writer.Write(GetSecurityDescriptor(card));
            
            #line default
            #line hidden
            writer.Write("\'\r\n\r\n-- store sections\r\nDELETE ");
            
            #line 139 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.sectiondefs"));
            
            #line default
            #line hidden
            writer.Write(" WITH(ROWLOCK)\r\nWHERE CardTypeID = \'");
            
            #line 140 "Scripts\UserScriptGenerator.stencil"
                writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\'\r\n\r\n");
            
            #line 142 "Scripts\UserScriptGenerator.stencil"
             foreach(CardSection s in GetAllCardSections(card)) { section=s; 
            
            #line default
            #line hidden
            writer.Write("\r\nINSERT ");
            
            #line 144 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.sectiondefs"));
            
            #line default
            #line hidden
            writer.Write(" WITH(ROWLOCK) (\r\n    SectionTypeID\r\n   ,Alias\r\n   ,ParentSectionID\r\n   ,CardTypeID\r\n   ,SecurityType\r\n   ,UserDependent\r\n   ,NestLevel\r\n)\r\nVALUES (\r\n    \'");
            
            #line 153 "Scripts\UserScriptGenerator.stencil"
                writer.Write(section.Id);
            
            #line default
            #line hidden
            writer.Write("\'\r\n   ,\'");
            
            #line 154 "Scripts\UserScriptGenerator.stencil"
                writer.Write(section.Name);
            
            #line default
            #line hidden
            writer.Write("\'\r\n   ,\'");
            
            #line 155 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetParentSectionID(section));
            
            #line default
            #line hidden
            writer.Write("\'\r\n   ,\'");
            
            #line 156 "Scripts\UserScriptGenerator.stencil"
                writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\'\r\n   ,");
            
            #line 157 "Scripts\UserScriptGenerator.stencil"
                 if (IsSecureSection(section)) { 
            
            #line default
            #line hidden
            writer.Write("1");
            
            #line 157 "Scripts\UserScriptGenerator.stencil"
                                                 } else { 
            
            #line default
            #line hidden
            writer.Write("0");
            
            #line 157 "Scripts\UserScriptGenerator.stencil"
                                                                                     }
            
            #line default
            #line hidden
            writer.Write("\r\n   ,");
            
            #line 158 "Scripts\UserScriptGenerator.stencil"
                 if (SectionHasUserDependentFields(section)) { 
            
            #line default
            #line hidden
            writer.Write("1");
            
            #line 158 "Scripts\UserScriptGenerator.stencil"
                                                               } else { 
            
            #line default
            #line hidden
            writer.Write("0");
            
            #line 158 "Scripts\UserScriptGenerator.stencil"
                                                                                                       }
            
            #line default
            #line hidden
            writer.Write("\r\n   ,");
            
            #line 159 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetSectionNestLevel(section));
            
            #line default
            #line hidden
            writer.Write("\r\n)\r\n");
            
            #line 161 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n-- store fields\r\n");
            
            #line 165 "Scripts\UserScriptGenerator.stencil"
             foreach(CardSection s in GetAllCardSections(card)) { section=s; 
            
            #line default
            #line hidden
            writer.Write("\r\n");
            
            #line 166 "Scripts\UserScriptGenerator.stencil"
                 foreach(SectionField f in section.Fields) { field=f; 
            
            #line default
            #line hidden
            
            #line 167 "Scripts\UserScriptGenerator.stencil"
                     if (!IsFieldFlagSet(field, "UserDependent")) { 
            
            #line default
            #line hidden
            writer.Write("\r\nINSERT ");
            
            #line 169 "Scripts\UserScriptGenerator.stencil"
                    writer.Write(GetFullName("system.fielddefs"));
            
            #line default
            #line hidden
            writer.Write(" WITH(ROWLOCK) (\r\n    FieldID\r\n   ,Alias\r\n   ,SectionTypeID\r\n   ,LinkType\r\n)\r\nVALUES (\r\n    \'");
            
            #line 175 "Scripts\UserScriptGenerator.stencil"
                writer.Write(field.Id);
            
            #line default
            #line hidden
            writer.Write("\'\r\n   ,\'");
            
            #line 176 "Scripts\UserScriptGenerator.stencil"
                writer.Write(field.Name);
            
            #line default
            #line hidden
            writer.Write("\'\r\n   ,\'");
            
            #line 177 "Scripts\UserScriptGenerator.stencil"
                writer.Write(section.Id);
            
            #line default
            #line hidden
            writer.Write("\'\r\n   ,");
            
            #line 178 "Scripts\UserScriptGenerator.stencil"
                 if (IsFieldTypeEquals(field, "RefCardId")) { 
            
            #line default
            #line hidden
            
            #line 178 "Scripts\UserScriptGenerator.stencil"
                                            writer.Write(GetFieldRefKind(field));
            
            #line default
            #line hidden
            
            #line 178 "Scripts\UserScriptGenerator.stencil"
                                                              } else { 
            
            #line default
            #line hidden
            writer.Write("0");
            
            #line 178 "Scripts\UserScriptGenerator.stencil"
                                                                                 }
            
            #line default
            #line hidden
            writer.Write("\r\n)\r\n");
            
            #line 180 "Scripts\UserScriptGenerator.stencil"
                     } 
            
            #line default
            #line hidden
            
            #line 181 "Scripts\UserScriptGenerator.stencil"
                 } 
            
            #line default
            #line hidden
            
            #line 182 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n");
            
            #line 184 "Scripts\UserScriptGenerator.stencil"
             if (IsCardFlagSet(card, "Dictionary")) { 
            
            #line default
            #line hidden
            writer.Write("\r\nIF NOT EXISTS(SELECT TOP 1 * FROM ");
            
            #line 186 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.instances"));
            
            #line default
            #line hidden
            writer.Write(" WITH(NOLOCK) WHERE CardTypeID = \'");
            
            #line 186 "Scripts\UserScriptGenerator.stencil"
                                                                             writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\') BEGIN\r\n    -- create dictionary instance\r\n    EXECUTE ");
            
            #line 188 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.card_create"));
            
            #line default
            #line hidden
            writer.Write(" NULL, \'");
            
            #line 188 "Scripts\UserScriptGenerator.stencil"
                                                           writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\', \'");
            
            #line 188 "Scripts\UserScriptGenerator.stencil"
                                                                          writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\'\r\n\r\n    -- set instance security\r\n    EXECUTE ");
            
            #line 191 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.sec_write_object_sd"));
            
            #line default
            #line hidden
            writer.Write(" 2, \'");
            
            #line 191 "Scripts\UserScriptGenerator.stencil"
                                                                  writer.Write(card.Id);
            
            #line default
            #line hidden
            writer.Write("\', NULL, ");
            
            #line 191 "Scripts\UserScriptGenerator.stencil"
                                                                                       writer.Write(GetSecurityDescriptorHash(GetSecurityDescriptor(card)));
            
            #line default
            #line hidden
            writer.Write(", \'");
            
            #line 191 "Scripts\UserScriptGenerator.stencil"
                                                                                                                                                               writer.Write(GetSecurityDescriptor(card));
            
            #line default
            #line hidden
            writer.Write("\'\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n");
            
            #line 195 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n");
            
            #line 197 "Scripts\UserScriptGenerator.stencil"
             foreach(Transformation t in card.Transformations) { transformation=t; 
            
            #line default
            #line hidden
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- TRANSFORMATION: ");
            
            #line 199 "Scripts\UserScriptGenerator.stencil"
                writer.Write(transformation.Name);
            
            #line default
            #line hidden
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n\r\nEXECUTE ");
            
            #line 203 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.transform_write"));
            
            #line default
            #line hidden
            writer.Write("\r\n    @TransformID=\'");
            
            #line 204 "Scripts\UserScriptGenerator.stencil"
                writer.Write(transformation.Id);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Alias=\'");
            
            #line 205 "Scripts\UserScriptGenerator.stencil"
                writer.Write(transformation.Name);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Name =\'");
            
            #line 206 "Scripts\UserScriptGenerator.stencil"
                writer.Write(EncodeSingleQuotes(GetTransformationDisplayName(transformation) ?? string.Empty));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @TransformType=");
            
            #line 207 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetTransformationType(transformation));
            
            #line default
            #line hidden
            writer.Write(",\r\n    @Data=\'");
            
            #line 208 "Scripts\UserScriptGenerator.stencil"
                writer.Write(EncodeSingleQuotes(GetTransformationRule(transformation)));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @ContentType = ");
            
            #line 209 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetTransformationContentType(transformation));
            
            #line default
            #line hidden
            writer.Write(",\r\n    @CardTypeID = \'");
            
            #line 210 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetCardID(card));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @LocaleID = ");
            
            #line 211 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetTransformationLocaleID(transformation));
            
            #line default
            #line hidden
            writer.Write(",\r\n    @Default = ");
            
            #line 212 "Scripts\UserScriptGenerator.stencil"
                 if (transformation.DefaultValue) { 
            
            #line default
            #line hidden
            writer.Write("1");
            
            #line 212 "Scripts\UserScriptGenerator.stencil"
                                                } else { 
            
            #line default
            #line hidden
            writer.Write("0");
            
            #line 212 "Scripts\UserScriptGenerator.stencil"
                                                                                    }
            
            #line default
            #line hidden
            writer.Write("\r\n");
            
            #line 213 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n");
            
            #line 216 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n");
            
            #line 218 "Scripts\UserScriptGenerator.stencil"
             foreach(Report r in library.Reports) { report = r; 
            
            #line default
            #line hidden
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n-- REPORT: ");
            
            #line 220 "Scripts\UserScriptGenerator.stencil"
                writer.Write(report.Name);
            
            #line default
            #line hidden
            writer.Write("\r\n-------------------------------------------------------------------------------\r\n\r\n-- create report\r\nEXECUTE ");
            
            #line 224 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetFullName("system.report_create"));
            
            #line default
            #line hidden
            writer.Write("\r\n    @ID=\'");
            
            #line 225 "Scripts\UserScriptGenerator.stencil"
                writer.Write(report.Id);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Alias=\'");
            
            #line 226 "Scripts\UserScriptGenerator.stencil"
                writer.Write(report.Name);
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @Params=\'");
            
            #line 227 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetReportXmlParameterList(report));
            
            #line default
            #line hidden
            writer.Write("\',\r\n    @HashCode=");
            
            #line 228 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetSecurityDescriptorHash(GetSecurityDescriptor(report)));
            
            #line default
            #line hidden
            writer.Write(",\r\n    @SDesc=\'");
            
            #line 229 "Scripts\UserScriptGenerator.stencil"
                writer.Write(GetSecurityDescriptor(report));
            
            #line default
            #line hidden
            writer.Write("\'\r\n");
            
            #line 230 "Scripts\UserScriptGenerator.stencil"
             } 
            
            #line default
            #line hidden
            writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }
        #endregion
    }
}
