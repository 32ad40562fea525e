// The ResponseDataType and RedBlackServer namespaces of the server calls; the files take nothing
// from them beyond their using lines.
namespace ResponseDataType { }
namespace RedBlackServer { }
