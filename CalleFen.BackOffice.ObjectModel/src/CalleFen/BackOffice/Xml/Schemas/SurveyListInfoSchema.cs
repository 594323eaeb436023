namespace CalleFen.BackOffice.Xml.Schemas
{
    using System.Xml.Serialization;

    // The XSD of a layout's survey list (LayoutsLayout.SurveyListInfo) is not part of the
    // sources; these classes follow the members that the task service reads when it writes a
    // survey for a document: the survey's name and its questions with their enum values. The
    // data type is the value of SurveyListSurveyQuestionDataType.

    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class SurveyListInfo
    {
        [System.Xml.Serialization.XmlElementAttribute("Question")]
        public Question[] Questions { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }
    }

    [System.Serializable()]
    public partial class Question
    {
        [System.Xml.Serialization.XmlElementAttribute("EnumValue")]
        public EnumValue[] EnumValues { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Text { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int DataType { get; set; }
    }

    [System.Serializable()]
    public partial class EnumValue
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Value { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DisplayValue { get; set; }
    }
}
