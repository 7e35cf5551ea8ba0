namespace C1.Win.C1Ribbon { class Dummy1 {} }
namespace C1.Win.C1Command { class Dummy2 {} }
namespace C1.Win.C1FlexGrid { class Dummy3 {} }
namespace C1.Win.C1FlexGrid.Util { class Dummy4 {} }
namespace C1.C1Excel { class Dummy5 {} }
